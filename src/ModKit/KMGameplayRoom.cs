using UnityEngine;

/// <summary>
/// Mod-kit gameplay room: its spawn points and prefabs, which ModGameplayRoom copies.
/// </summary>
public class KMGameplayRoom : MonoBehaviour
{
	public Transform BombSpawnPosition;
	public Transform DossierSpawn;
	public Transform AlarmClockSpawn;
	public Transform PlayerSpawnPosition;
	public GameObject CameraAnimator;
	public GameObject BombPrefabOverride;
	public bool UseModQualitySettings;
}
