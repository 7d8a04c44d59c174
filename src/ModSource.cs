using UnityEngine;

/// <summary>
/// Marks a GameObject loaded from a mod's bundle with the name of its mod.
/// </summary>
public class ModSource : MonoBehaviour
{
	public string ModName;
}
