/*
 * Builds in code the state objects the scene flow instantiates (unlock, setup, gameplay and
 * post-game) together with the rooms they open. Each of the four public methods passes Prefab a
 * name and a builder lambda that returns the state's game object. The setup and gameplay states
 * get an ObjectPool whose Default is their room, while the unlock and post-game states hold the
 * room object directly. Desk and Spawn are shared by the rooms. Desk gives a room a three-slot
 * selectable, lighting configurations and the player's spawn point. Spawn places a holdable's rest
 * point along with the target it is held at.
 */
using System.Collections.Generic;
using Assets.Scripts.Lightmapping;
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
                // Before the screens, which stand at the room's middle.
                room.PlayerSpawnPosition.localPosition = new Vector3(0f, 0f, -0.6f);
                // The unlock screens are built onto a MenuManager attached to the room's own
                // object.
                MenuPrefabs.UnlockScreens(Add<MenuManager>(room.gameObject, "MenuManager"));
                // The state keeps the room object itself rather than a pool, unlike the setup and
                // gameplay states.
                state.RoomPrefab = room.gameObject;
                return state.gameObject;
            });
        }

        public static GameObject SetupState()
        {
            return Prefab("SetupState", () =>
            {
                SetupState state = Add<SetupState>(null, "SetupState");
                // SetupRoom() is called inside the builder lambda, so the room is built only when
                // this builder runs.
                state.RoomPrefabPool = Pool(SetupRoom().gameObject);
                return state.gameObject;
            });
        }

        /// <summary>
        /// Wraps a room in a parentless ObjectPool named after it, so "SetupRoom" gives
        /// "SetupRoomPool". The room becomes the pool's Default, and the pool starts with an empty
        /// object list.
        /// </summary>
        private static ObjectPool Pool(GameObject room)
        {
            ObjectPool pool = Add<ObjectPool>(null, room.name + "Pool");
            pool.Default = room;
            pool.Objects = new List<GameObject>();
            return pool;
        }

        /// <summary>
        /// The room's selectable has a slot for each thing on the desk, left to right: freeplay
        /// case, binder and dossier (or the whiteboard's start button and the dossier).
        /// </summary>
        private static SetupRoom SetupRoom()
        {
            SetupRoom room = Add<SetupRoom>(null, "SetupRoom");
            // Only the normal lighting configuration is given. The transform Desk returns is where
            // the player stands.
            room.PlayerSpawnPosition = Desk(room.gameObject, global::SetupRoom.LIGHTS_NORMAL_NAME);
            room.FreeplayDevicePrefab = MenuPrefabs.FreeplayDevice();
            // Animation indices 1, 2 and 3 follow the left-to-right x positions -0.3, 0 and 0.3.
            // The facility room reuses 1 for the bomb and 3 for the dossier.
            room.FreeplayDeviceSpawn = Spawn(room.gameObject, "FreeplayDeviceSpawn", new Vector3(-0.3f, 0.8f, 0.5f), 1);
            room.BombBinderPrefab = MenuPrefabs.BombBinder();
            room.BombBinderSpawn = Spawn(room.gameObject, "BombBinderSpawn", new Vector3(0f, 0.8f, 0.5f), 2);
            room.DossierMenuPrefab = MenuPrefabs.Dossier();
            room.DossierSpawn = Spawn(room.gameObject, "DossierSpawn", new Vector3(0.3f, 0.8f, 0.5f), 3);
            room.TournamentWhiteboardPrefab = MenuPrefabs.TournamentWhiteboard();
            // The whiteboard spawn is a plain child transform with no HoldableTarget, unlike the
            // three desk spawns.
            room.TournamentWhiteboardSpawn = Child(room.gameObject, "TournamentWhiteboardSpawn").transform;
            room.ElevatorSwitch = ElevatorSwitch(room.gameObject);
            return room;
        }

        private static ElevatorSwitch ElevatorSwitch(GameObject room)
        {
            ElevatorSwitch elevatorSwitch = Add<ElevatorSwitch>(room, "ElevatorSwitch");
            elevatorSwitch.Switch = Add<ToggleSwitch>(elevatorSwitch.gameObject, "Switch");
            // The toggle's object also gets a Selectable, added directly rather than through Add.
            elevatorSwitch.Switch.gameObject.AddComponent<Selectable>();
            elevatorSwitch.LEDOn = Child(elevatorSwitch.gameObject, "LEDOn");
            elevatorSwitch.LEDOff = Child(elevatorSwitch.gameObject, "LEDOff");
            return elevatorSwitch;
        }

        /// <summary>
        /// A room with a desk of three slots, lit by the named configurations; returns where the
        /// player stands: eye high, half a metre back from the desk, the things on it in sight.
        /// </summary>
        private static Transform Desk(GameObject room, params string[] lights)
        {
            Selectable desk = room.AddComponent<Selectable>();
            // The three slots are laid out as a single row of three, and they start empty.
            desk.Children = new Selectable[3];
            desk.ChildRowLength = 3;
            Lighting(room, lights);
            Transform spawn = Child(room, "PlayerSpawn").transform;
            // The spawn is 1.1 up and 0.5 behind the origin. The desk items rest at y 0.8 and z
            // 0.5, which puts them a metre ahead of the player and 0.3 below eye height.
            spawn.localPosition = new Vector3(0f, 1.1f, -0.5f);
            return spawn;
        }

        /// <summary>
        /// Where a holdable rests, with the target it is held at.
        /// </summary>
        internal static HoldableSpawnPoint Spawn(GameObject room, string name, Vector3 position, int animationIndex)
        {
            HoldableSpawnPoint spawn = Add<HoldableSpawnPoint>(room, name);
            spawn.transform.localPosition = position;
            // The target is also added to the room, not to the spawn, and is named after it with
            // "Target" appended, as in "BombSpawnTarget".
            spawn.HoldableTarget = Add<HoldableTarget>(room, name + "Target");
            spawn.HoldableTarget.AnimationIndex = animationIndex;
            // Every target sits at the same place, 1.2 up and 0.3 forward in the room, so targets
            // differ only by AnimationIndex.
            spawn.HoldableTarget.transform.localPosition = new Vector3(0f, 1.2f, 0.3f);
            return spawn;
        }

        public static GameObject GameplayState()
        {
            return Prefab("GameplayState", () =>
            {
                GameplayState state = Add<GameplayState>(null, "GameplayState");
                // Uses the same pool pattern as the setup state, with the facility room as
                // Default.
                state.GameplayRoomPool = Pool(FacilityRoom().gameObject);
                return state.gameObject;
            });
        }

        /// <summary>
        /// The room's selectable, left to right: slot 0 the alarm clock, slot 1 the bomb, then the
        /// dossier.
        /// </summary>
        private static FacilityRoom FacilityRoom()
        {
            FacilityRoom room = Add<FacilityRoom>(null, "FacilityRoom");
            // Four configurations are given: normal, off, emergency and buzz. Lighting marks off
            // and emergency as having the room lights off.
            room.PlayerSpawnPosition = Desk(room.gameObject, global::FacilityRoom.LIGHTS_NORMAL_NAME, global::FacilityRoom.LIGHTS_OFF_NAME,
                global::FacilityRoom.LIGHTS_EMERGENCY_NAME, global::FacilityRoom.LIGHTS_BUZZ_NAME);
            // The bomb rests at the desk's middle, x 0, between the alarm clock at -0.3 and the
            // dossier at 0.3.
            room.BombSpawnPosition = Spawn(room.gameObject, "BombSpawn", new Vector3(0f, 0.8f, 0.5f), 1);
            room.CeilingLight = Add<Assets.Scripts.Props.CeilingLight>(room.gameObject, "CeilingLight");
            // Off until the last minute.
            Assets.Scripts.Props.EmergencyLight emergencyLight = Add<Assets.Scripts.Props.EmergencyLight>(room.gameObject, "EmergencyLight");
            // The lamp is the emergency light's only lamp object.
            emergencyLight.LampObjects = new[] { Child(emergencyLight.gameObject, "Lamp") };
            emergencyLight.LampObjects[0].SetActive(false);
            room.DossierMenuPrefab = MenuPrefabs.Dossier();
            room.DossierSpawn = Spawn(room.gameObject, "DossierSpawn", new Vector3(0.3f, 0.8f, 0.5f), 3);
            // The alarm clock has its own Prefab name and builder, nested inside the facility
            // room's builder.
            room.AlarmClockPrefab = Prefab("AlarmClock", () =>
            {
                Assets.Scripts.Props.AlarmClock clock = Add<Assets.Scripts.Props.AlarmClock>(null, "AlarmClock");
                Holdable(clock.gameObject, new Vector3(0.15f, 0.1f, 0.1f));
                clock.RingingIndicator = Child(clock.gameObject, "Ringing");
                // The ringing indicator starts hidden.
                clock.RingingIndicator.SetActive(false);
                return clock.gameObject;
            });
            room.AlarmClockSpawn = Spawn(room.gameObject, "AlarmClockSpawn", new Vector3(-0.3f, 0.8f, 0.5f), 4);
            // The non-VR alarm clock spawn is the same transform as the holdable spawn.
            room.AlarmClockSpawnNonVR = room.AlarmClockSpawn.transform;
            return room;
        }

        /// <summary>
        /// The room's lighting configurations by name, without baked lightmaps; the room is lit
        /// in those whose names do not say otherwise.
        /// </summary>
        private static void Lighting(GameObject room, params string[] names)
        {
            LightmapRoom lighting = room.AddComponent<LightmapRoom>();
            // There is one configuration per name, in the given order, so index i matches
            // names[i].
            lighting.LightingConfigs = new LightConfiguration[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                LightConfiguration config = new LightConfiguration();
                config.Name = names[i];
                // Every array in the configuration is empty: no lights, no objects to switch, no
                // lightmap textures and no renderer data.
                config.Lights = new Light[0];
                config.LightmapInactiveGameObjects = new GameObject[0];
                config.RealtimeInactiveGameObjects = new GameObject[0];
                config.LightMapTextures = new Texture2D[0];
                config.RendererInfoData = new RendererInfo[0];
                // Names are compared against FacilityRoom's constants for every room. For the
                // facility room's four names, normal and buzz come out lit with white ambient,
                // while off and emergency come out unlit with black ambient.
                config.RoomLightsOn = names[i] != global::FacilityRoom.LIGHTS_OFF_NAME && names[i] != global::FacilityRoom.LIGHTS_EMERGENCY_NAME;
                config.Ambient = config.RoomLightsOn ? Color.white : Color.black;
                // Intensity is 1 in every configuration, so black ambient alone decides the unlit
                // ones.
                config.AmbientIntensity = 1f;
                lighting.LightingConfigs[i] = config;
            }
        }

        public static GameObject PostGameState()
        {
            return Prefab("PostGameState", () =>
            {
                PostGameState state = Add<PostGameState>(null, "PostGameState");
                PostGameRoom room = Add<PostGameRoom>(null, "PostGameRoom");
                // The post-game room gets only the setup room's normal configuration, which is
                // lit.
                Lighting(room.gameObject, global::SetupRoom.LIGHTS_NORMAL_NAME);
                // Post-game positions are plain child transforms with no HoldableTarget. The
                // binder has separate spawn and drop positions.
                room.PlayerSpawnPosition = Child(room.gameObject, "PlayerSpawn").transform;
                room.BombBinderPrefab = MenuPrefabs.BombBinder();
                room.BombBinderSpawnPosition = Child(room.gameObject, "BombBinderSpawn").transform;
                room.BombBinderDropPosition = Child(room.gameObject, "BombBinderDrop").transform;
                room.FloorLight = Child(room.gameObject, "FloorLight");
                // As in the unlock state, the state holds the room object directly.
                state.RoomPrefab = room.gameObject;
                return state.gameObject;
            });
        }
    }
}
