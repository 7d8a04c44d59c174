/*
 * Sets up the room's interactive props when the object wakes. Each prop prefab is spawned at its
 * spawn point and parented under the room in both the transform hierarchy and the Selectable
 * hierarchy. Each prop's hold target is then wired, so held items float to the matching spot.
 * SetInitialState switches a room that has a LightmapRoom component to its normal lighting config.
 */
using Assets.Scripts.Utils;
using UnityEngine;

public class SetupRoom : Room
{
    public static readonly string LIGHTS_NORMAL_NAME = "Normal";
    public FreeplayDevice FreeplayDevicePrefab;
    public HoldableSpawnPoint FreeplayDeviceSpawn;
    public BombBinder BombBinderPrefab;
    public HoldableSpawnPoint BombBinderSpawn;
    public MainMenu DossierMenuPrefab;
    public HoldableSpawnPoint DossierSpawn;
    public Chair Chair;
    public ElevatorSwitch ElevatorSwitch;

    public TournamentWhiteboard TournamentWhiteboardPrefab;
    public Transform TournamentWhiteboardSpawn;
    public FreeplayDevice FreeplayDevice { get; protected set; }
    public BombBinder BombBinder { get; protected set; }
    public TournamentWhiteboard TournamentWhiteboard { get; protected set; }

    protected void Awake()
    {
        FreeplayDevice = Instantiate(FreeplayDevicePrefab, FreeplayDeviceSpawn.transform.position, FreeplayDeviceSpawn.transform.rotation) as FreeplayDevice;
        FreeplayDevice.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
        FreeplayDevice.transform.parent = transform;
        // Assigning transform.parent keeps the world scale, so the local scale is reset to one to
        // follow the room's scale.
        FreeplayDevice.transform.localScale = Vector3.one;
        FreeplayDevice.GetComponent<FloatingHoldable>().HoldableTarget = FreeplayDeviceSpawn.HoldableTarget;
        BombBinder = Instantiate(BombBinderPrefab, BombBinderSpawn.transform.position, BombBinderSpawn.transform.rotation) as BombBinder;
        BombBinder.Selectable.Parent = GetComponent<Selectable>();
        BombBinder.transform.parent = transform;
        BombBinder.transform.localScale = Vector3.one;
        BombBinder.GetComponent<FloatingHoldable>().HoldableTarget = BombBinderSpawn.HoldableTarget;
        // The binder's mission contents pages are initialised as soon as the binder is spawned,
        // during this Awake.
        BombBinder.MissionTableOfContentsPageManager.Init();
        MainMenu = Instantiate(DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation) as MainMenu;
        MainMenu.Selectable.Parent = GetComponent<Selectable>();
        MainMenu.transform.parent = transform;
        MainMenu.transform.localScale = Vector3.one;
        // Unlike the device and binder, the dossier's FloatingHoldable is initialised before its
        // hold target is assigned.
        MainMenu.FloatingHoldable.Initialize();
        MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;
        // Picking up this dossier opens it at the setup menu page.
        MainMenu.PageToShowOnPickup = Assets.Scripts.DossierMenu.MenuPageEnum.SetupMenu;
        TournamentWhiteboard = Instantiate(TournamentWhiteboardPrefab, TournamentWhiteboardSpawn.transform.position, TournamentWhiteboardSpawn.transform.rotation) as TournamentWhiteboard;
        // For the whiteboard, only its start button joins the room's Selectable hierarchy, not the
        // whiteboard itself.
        TournamentWhiteboard.TournamentDetailPage.StartButton.Parent = GetComponent<Selectable>();
        TournamentWhiteboard.transform.parent = transform;
        TournamentWhiteboard.transform.localScale = Vector3.one;
        TournamentWhiteboard.UpdateState();

        // Chair is optional. When set, it follows the player's active centre transform.
        if (Chair != null)
        {
            Chair.TransformToFollow = SceneManager.Instance.PlayerController.GetActiveCenterTransform().transform;
        }

        UpdateQualityLevel();
    }

    public override void SetInitialState()
    {
        base.SetInitialState();

        // Rooms without a LightmapRoom component keep their current lighting.
        if (GetComponent<LightmapRoom>() != null)
        {
            GetComponent<LightmapRoom>().SetConfig(LIGHTS_NORMAL_NAME,false);
        }
    }
}
