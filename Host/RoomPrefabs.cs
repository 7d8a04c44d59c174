using System.Collections.Generic;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The state prefabs SceneManager instantiates and the rooms they build.
    /// </summary>
    public static class RoomPrefabs
    {
        public static GameObject UnlockState()
        {
            return Prefab("UnlockState", () =>
            {
                UnlockState state = Add<UnlockState>(null, "UnlockState");
                UnlockRoom room = Add<UnlockRoom>(null, "UnlockRoom");
                room.PlayerSpawnPosition = Child(room.gameObject, "PlayerSpawn").transform;
                MenuPrefabs.UnlockScreens(Add<MenuManager>(room.gameObject, "MenuManager"));
                state.RoomPrefab = room.gameObject;
                return state.gameObject;
            });
        }

        public static GameObject SetupState()
        {
            return Prefab("SetupState", () =>
            {
                SetupState state = Add<SetupState>(null, "SetupState");
                state.RoomPrefabPool = Pool(SetupRoom().gameObject);
                return state.gameObject;
            });
        }

        private static ObjectPool Pool(GameObject room)
        {
            ObjectPool pool = Add<ObjectPool>(null, room.name + "Pool");
            pool.Default = room;
            pool.Objects = new List<GameObject>();
            return pool;
        }

        /// <summary>
        /// The room's selectable has a slot for each thing on the desk: freeplay case, binder and
        /// dossier (or the whiteboard's start button and the dossier).
        /// </summary>
        private static SetupRoom SetupRoom()
        {
            SetupRoom room = Add<SetupRoom>(null, "SetupRoom");
            room.gameObject.AddComponent<Selectable>().Children = new Selectable[3];
            room.PlayerSpawnPosition = Child(room.gameObject, "PlayerSpawn").transform;
            room.FreeplayDevicePrefab = MenuPrefabs.FreeplayDevice();
            room.FreeplayDeviceSpawn = Spawn(room.gameObject, "FreeplayDeviceSpawn", new Vector3(-0.3f, 0.8f, 0.5f), 1);
            room.BombBinderPrefab = MenuPrefabs.BombBinder();
            room.BombBinderSpawn = Spawn(room.gameObject, "BombBinderSpawn", new Vector3(0f, 0.8f, 0.5f), 2);
            room.DossierMenuPrefab = MenuPrefabs.Dossier();
            room.DossierSpawn = Spawn(room.gameObject, "DossierSpawn", new Vector3(0.3f, 0.8f, 0.5f), 3);
            room.TournamentWhiteboardPrefab = MenuPrefabs.TournamentWhiteboard();
            room.TournamentWhiteboardSpawn = Child(room.gameObject, "TournamentWhiteboardSpawn").transform;
            room.ElevatorSwitch = ElevatorSwitch(room.gameObject);
            return room;
        }

        private static ElevatorSwitch ElevatorSwitch(GameObject room)
        {
            ElevatorSwitch elevatorSwitch = Add<ElevatorSwitch>(room, "ElevatorSwitch");
            elevatorSwitch.Switch = Add<ToggleSwitch>(elevatorSwitch.gameObject, "Switch");
            elevatorSwitch.Switch.gameObject.AddComponent<Selectable>();
            elevatorSwitch.LEDOn = Child(elevatorSwitch.gameObject, "LEDOn");
            elevatorSwitch.LEDOff = Child(elevatorSwitch.gameObject, "LEDOff");
            return elevatorSwitch;
        }

        /// <summary>
        /// Where a holdable rests, with the target it is held at.
        /// </summary>
        internal static HoldableSpawnPoint Spawn(GameObject room, string name, Vector3 position, int animationIndex)
        {
            HoldableSpawnPoint spawn = Add<HoldableSpawnPoint>(room, name);
            spawn.transform.localPosition = position;
            spawn.HoldableTarget = Add<HoldableTarget>(room, name + "Target");
            spawn.HoldableTarget.AnimationIndex = animationIndex;
            spawn.HoldableTarget.transform.localPosition = new Vector3(0f, 1.2f, 0.3f);
            return spawn;
        }

        public static GameObject GameplayState()
        {
            return Prefab("GameplayState", () =>
            {
                GameplayState state = Add<GameplayState>(null, "GameplayState");
                state.GameplayRoomPool = Pool(FacilityRoom().gameObject);
                return state.gameObject;
            });
        }

        /// <summary>
        /// The room's selectable: slot 0 the alarm clock, slot 1 the bomb, then the dossier.
        /// </summary>
        private static FacilityRoom FacilityRoom()
        {
            FacilityRoom room = Add<FacilityRoom>(null, "FacilityRoom");
            room.gameObject.AddComponent<Selectable>().Children = new Selectable[3];
            room.gameObject.AddComponent<LightmapRoom>().LightingConfigs = new Assets.Scripts.Lightmapping.LightConfiguration[0];
            room.PlayerSpawnPosition = Child(room.gameObject, "PlayerSpawn").transform;
            room.BombSpawnPosition = Spawn(room.gameObject, "BombSpawn", new Vector3(0f, 0.8f, 0.5f), 1);
            room.CeilingLight = Add<Assets.Scripts.Props.CeilingLight>(room.gameObject, "CeilingLight");
            room.DossierMenuPrefab = MenuPrefabs.Dossier();
            room.DossierSpawn = Spawn(room.gameObject, "DossierSpawn", new Vector3(0.3f, 0.8f, 0.5f), 3);
            room.AlarmClockPrefab = Prefab("AlarmClock", () =>
            {
                Assets.Scripts.Props.AlarmClock clock = Add<Assets.Scripts.Props.AlarmClock>(null, "AlarmClock");
                MenuPrefabs.Area(clock.gameObject.AddComponent<Selectable>());
                clock.gameObject.AddComponent<Rigidbody>();
                clock.gameObject.AddComponent<FloatingHoldable>();
                clock.RingingIndicator = Child(clock.gameObject, "Ringing");
                return clock.gameObject;
            });
            room.AlarmClockSpawn = Spawn(room.gameObject, "AlarmClockSpawn", new Vector3(-0.3f, 0.8f, 0.5f), 4);
            room.AlarmClockSpawnNonVR = room.AlarmClockSpawn.transform;
            return room;
        }

        public static GameObject PostGameState()
        {
            return Prefab("PostGameState", () =>
            {
                PostGameState state = Add<PostGameState>(null, "PostGameState");
                PostGameRoom room = Add<PostGameRoom>(null, "PostGameRoom");
                room.gameObject.AddComponent<LightmapRoom>().LightingConfigs = new Assets.Scripts.Lightmapping.LightConfiguration[0];
                room.PlayerSpawnPosition = Child(room.gameObject, "PlayerSpawn").transform;
                room.BombBinderPrefab = MenuPrefabs.BombBinder();
                room.BombBinderSpawnPosition = Child(room.gameObject, "BombBinderSpawn").transform;
                room.BombBinderDropPosition = Child(room.gameObject, "BombBinderDrop").transform;
                room.FloorLight = Child(room.gameObject, "FloorLight");
                state.RoomPrefab = room.gameObject;
                return state.gameObject;
            });
        }
    }
}
