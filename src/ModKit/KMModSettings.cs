using UnityEngine;

/// <summary>
/// Mod-kit holder of the mod's settings text, handed on when the mod loads (null without settings).
/// </summary>
public class KMModSettings : MonoBehaviour
{
	public string Settings;
}
