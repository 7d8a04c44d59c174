/*
 * Turns a KMSetupRoom proxy on the same object into a working setup room, in the same way as
 * ModGameplayRoom. CopySettingsFromProxy adds a selectable with three child slots and builds spawn
 * points for the bomb binder, dossier and freeplay device on the proxy's marker objects. It also
 * copies the player position and camera animator and takes the three holdable prefabs from
 * ModManager's defaults.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class ModSetupRoom : SetupRoom
{
	public ModSetupRoom ()
	{
	}

	public void CopySettingsFromProxy()
	{
		KMSetupRoom proxy = this.GetComponent<KMSetupRoom> ();

		Selectable selectable = this.gameObject.AddComponent<Selectable>();
		selectable.Children = new Selectable[3];
		selectable.ChildRowLength = 3;

		// The targets sit at nearly the same position and differ mainly in yaw (0, 39.6 and 315
		// degrees), with animation indices 2, 3 and 1.
		this.BombBinderSpawn = this.CreateHoldableSpawnPoint (proxy.BombBinderSpawn.gameObject, new Vector3 (0.30528f, 1.255f, -1.22f), Quaternion.Euler (13.5f, 0, 0), 2);
		this.DossierSpawn = this.CreateHoldableSpawnPoint (proxy.DossierSpawn.gameObject, new Vector3 (0.305f, 1.265f, -1.22f), Quaternion.Euler (13.5f, 39.6f, 0), 3);
		this.FreeplayDeviceSpawn = this.CreateHoldableSpawnPoint (proxy.FreeplayDeviceSpawn.gameObject, new Vector3 (0.305f, 1.265f, -1.226f), Quaternion.Euler (13.6f, 315f, 0f), 1);
		this.PlayerSpawnPosition = proxy.PlayerSpawnPosition;
		this.FreeplayDevicePrefab = ModManager.Instance.ModDefaultPrefabs.FreeplayDevicePrefab;
		this.BombBinderPrefab = ModManager.Instance.ModDefaultPrefabs.BombBinderPrefab;
		this.DossierMenuPrefab = ModManager.Instance.ModDefaultPrefabs.DossierPrefab;
		this.CameraAnimator = proxy.CameraAnimator;
	}

	protected HoldableSpawnPoint CreateHoldableSpawnPoint(GameObject spawn, Vector3 position, Quaternion rotation, int animationIndex)
	{
		HoldableSpawnPoint point = spawn.AddComponent<HoldableSpawnPoint> ();
		GameObject target = new GameObject ("SpawnTarget");
		target.transform.position = position;
		target.transform.rotation = rotation;
		target.transform.parent = point.transform;
		point.HoldableTarget = target.AddComponent<HoldableTarget> ();
		point.HoldableTarget.AnimationIndex = animationIndex;
		return point;
	}

	protected override void UpdateQualityLevel()
	{
		// UseModQualitySettings selects ModManager's mod quality level; otherwise the platform's
		// original level is restored.
		if (this.GetComponent<KMSetupRoom> ().UseModQualitySettings) {
			QualitySettings.SetQualityLevel (ModManager.MOD_QUALITY_INDEX);
		} else {
			QualitySettings.SetQualityLevel (AbstractPlatformUtil.Instance.OriginalQualityLevel);
		}
	}
}
