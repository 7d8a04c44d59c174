/*
 * Turns a KMGameplayRoom proxy on the same object into a working gameplay room.
 * CopySettingsFromProxy adds a selectable with three child slots and builds spawn points for the
 * bomb, dossier and alarm clock on the proxy's marker objects. It then copies the player position,
 * camera animator and bomb prefab override and takes the alarm clock and dossier prefabs from
 * ModManager's defaults.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class ModGameplayRoom : FacilityRoom
{
	public ModGameplayRoom ()
	{
	}

	public void CopySettingsFromProxy ()
	{
		KMGameplayRoom proxy = this.GetComponent<KMGameplayRoom>();

		Selectable selectable = this.gameObject.AddComponent<Selectable>();
		selectable.Children = new Selectable[3];
		selectable.ChildRowLength = 3;

		// The three holdables share one target position and differ only in yaw (0, 56 and 320
		// degrees) and animation index (2, 3 and 1).
		this.BombSpawnPosition = this.CreateHoldableSpawnPoint (proxy.BombSpawnPosition.gameObject, new Vector3 (0.102f, 1.25f, -1.05f), Quaternion.Euler (13.5f, 0, 0), 2);
		this.DossierSpawn = this.CreateHoldableSpawnPoint (proxy.DossierSpawn.gameObject, new Vector3 (0.102f, 1.25f, -1.05f), Quaternion.Euler (13.5f, 56f, 0), 3);
		this.AlarmClockSpawn = this.CreateHoldableSpawnPoint (proxy.AlarmClockSpawn.gameObject, new Vector3 (0.102f, 1.25f, -1.05f), Quaternion.Euler (13.5f, 320f, 0), 1);
		this.AlarmClockSpawnNonVR = proxy.AlarmClockSpawn;

		this.PlayerSpawnPosition = proxy.PlayerSpawnPosition;
		this.AlarmClockPrefab = ModManager.Instance.ModDefaultPrefabs.AlarmClockPrefab;
		this.DossierMenuPrefab = ModManager.Instance.ModDefaultPrefabs.DossierPrefab;
		this.CeilingLight = proxy.gameObject.AddComponent<ModCeilingLight> ();
		this.CameraAnimator = proxy.CameraAnimator;
		this.BombPrefabOverride = proxy.BombPrefabOverride;
	}

	protected HoldableSpawnPoint CreateHoldableSpawnPoint(GameObject spawn, Vector3 position, Quaternion rotation, int animationIndex)
	{
		HoldableSpawnPoint point = spawn.AddComponent<HoldableSpawnPoint> ();
		GameObject target = new GameObject ("SpawnTarget");
		target.transform.position = position;
		target.transform.rotation = rotation;
		// Position and rotation are set in world space before parenting, and assigning
		// Transform.parent keeps the world pose, so the target stays at the given coordinates
		// wherever the spawn object sits.
		target.transform.parent = point.transform;
		point.HoldableTarget = target.AddComponent<HoldableTarget> ();
		point.HoldableTarget.AnimationIndex = animationIndex;
		return point;
	}

	protected override void UpdateQualityLevel()
	{
		if (this.GetComponent<KMGameplayRoom> ().UseModQualitySettings) {
			QualitySettings.SetQualityLevel (ModManager.MOD_QUALITY_INDEX);
		} else {
			QualitySettings.SetQualityLevel (AbstractPlatformUtil.Instance.OriginalQualityLevel);
		}
	}
}
