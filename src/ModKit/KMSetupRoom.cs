using UnityEngine;

/// <summary>
/// Mod-kit setup room: its spawn points, which ModSetupRoom copies.
/// </summary>
public class KMSetupRoom : MonoBehaviour
{
	public Transform BombBinderSpawn;
	public Transform DossierSpawn;
	public Transform FreeplayDeviceSpawn;
	public Transform PlayerSpawnPosition;
	public GameObject CameraAnimator;
	public bool UseModQualitySettings;
}
