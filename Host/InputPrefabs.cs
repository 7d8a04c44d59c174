using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The player: the controller, camera rig and demo camera the game loads by path, and the input manager
    /// with its selectable manager and the controls of the types this platform supports.
    /// </summary>
    public static class InputPrefabs
    {
        public static void RegisterResources()
        {
            EngineLoop.RegisterResource("All/Prefabs/KTPlayerController", PlayerController);
            EngineLoop.RegisterResource("All/Prefabs/FixedCameraRig", FixedCameraRig);
            EngineLoop.RegisterResource("All/Prefabs/DemoCamera", () => Add<Camera>(null, "DemoCamera").gameObject);
        }

        private static Object PlayerController()
        {
            PlayerController controller = Add<PlayerController>(null, "KTPlayerController");
            controller.FloatingHoldableTargetTransform = Add<HoldableTarget>(controller.gameObject, "FloatingHoldableTarget");
            controller.FloatingHoldableTargetTransform.transform.localPosition = new Vector3(0f, 0f, 0.3f);
            return controller.gameObject;
        }

        private static Object FixedCameraRig()
        {
            FixedCameraRig rig = Add<FixedCameraRig>(null, "FixedCameraRig");
            rig.YawControl = Child(rig.gameObject, "Yaw").transform;
            rig.PitchControl = Child(rig.YawControl.gameObject, "Pitch").transform;
            rig.AnimationRotationControl = Child(rig.PitchControl.gameObject, "AnimationRotation").transform;
            // A demo's playback finds the camera by this name outside VR.
            rig.CenterCamera = Add<Camera>(rig.AnimationRotationControl.gameObject, "FixedCam");
            rig.CenterCamera.gameObject.tag = "MainCamera";
            rig.CenterCamera.gameObject.AddComponent<ScreenFader>();
            rig.NonVROrthoCameraPrefab = Add<Camera>(null, "NonVROrthoCamera");
            return rig.gameObject;
        }

        public static KTInputManager InputManager()
        {
            return Prefab("KTInputManager", () =>
            {
                KTInputManager manager = Add<KTInputManager>(null, "KTInputManager");
                manager.SelectableManagerPrefab = Add<SelectableManager>(null, "SelectableManager").gameObject;
                manager.GamepadControlsPrefab = Add<GamepadControls>(null, "GamepadControls").gameObject;
                manager.MouseControlsPrefab = MouseControls().gameObject;
                return manager;
            });
        }

        /// <summary>
        /// The mouse: its cursor (a renderer, for the software cursor's material) and the HUD of
        /// screen-edge arrows it makes for itself.
        /// </summary>
        private static MouseControls MouseControls()
        {
            return Prefab("MouseControls", () =>
            {
                MouseControls mouse = Add<MouseControls>(null, "MouseControls");
                mouse.RotateAmountModifier = 100f;
                mouse.RotateSmoothingSpeed = 10f;
                mouse.Cursor = Add<MouseCursor>(mouse.gameObject, "Cursor");
                mouse.Cursor.gameObject.AddComponent<MeshRenderer>();
                // An arrow for each eighth of a turn, shown while the view turns from an edge.
                mouse.Cursor.ArrowTextures = new Texture2D[8];
                mouse.Cursor.ArrowTextureHotspots = new Vector2[8];
                mouse.NonVRHUDPrefab = Add<NonVRHUD>(null, "NonVRHUD");
                return mouse;
            });
        }
    }
}
