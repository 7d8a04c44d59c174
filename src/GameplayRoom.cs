/*
 * Base for rooms where a round is played. On Awake it spawns the dossier menu at its spawn point,
 * parents it to the room and sets it to open on the gameplay page, then applies the quality level.
 * Subclasses extend spawning and react to round start.
 */
using UnityEngine;

using Assets.Scripts;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;

using DarkTonic.MasterAudio;


public class GameplayRoom : Room {
	public CeilingLight CeilingLight;
	public MainMenu DossierMenuPrefab;
	public HoldableSpawnPoint DossierSpawn;
	public GameObject BombPrefabOverride;

	protected void Awake()
	{
		SpawnObjects();
		UpdateQualityLevel();
	}

	public virtual void SpawnObjects()
	{
		// Called from Awake, so MainMenu is set before Room.Update starts checking it for the
		// Escape shortcut.
		MainMenu = Instantiate(DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation) as MainMenu;
		MainMenu.Selectable.Parent = GetComponent<Selectable>();
		MainMenu.transform.parent = transform;
		MainMenu.transform.localScale = Vector3.one;
		MainMenu.FloatingHoldable.Initialize();
		MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;
		MainMenu.PageToShowOnPickup = MenuPageEnum.GameplayMenu;
	}

	public override void ActivateCeilingLights()
	{
		if (CeilingLight != null) {
			CeilingLight.TurnOn(false);
		}
	}

	public virtual void StartRound()
	{
	}
}
