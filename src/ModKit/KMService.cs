using UnityEngine;

/// <summary>
/// Mod-kit marker of a mod's service object; the game gives it a ModService.
/// </summary>
public class KMService : MonoBehaviour
{
}
