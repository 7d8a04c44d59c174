using System;
using System.Linq;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Issue 7's pointer and manual jobs: the mouse hovers, clicks and backs out through a ray from
    /// the player's camera, and in the Host's setup room picks up the binder and starts a mission;
    /// the Host's second-screen manual goes from its grid to its page view and turns pages from
    /// the keyboard, as the Host prints it; the binding display names the controls bound to the
    /// manual's actions.
    /// </summary>
    public class InputTests
    {
        public InputTests()
        {
            NewInstall();
            PlayerSettingsManager.Instance.Initialize();
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            if (parent != null)
            {
                child.transform.parent = parent.transform;
            }
            return child.AddComponent<T>();
        }

        private static Material Mat(string name)
        {
            return new Material(Shader.Find("Standard")) { name = name };
        }

        /// <summary>
        /// The platform's player and camera rig and the input manager (from the Host's prefabs),
        /// switched to the mouse.
        /// </summary>
        private static KTInputManager StartMouse()
        {
            Host.InputPrefabs.RegisterResources();
            AbstractPlatformUtil.Instance.Initialize();
            KTInputManager input = UnityEngine.Object.Instantiate(Host.InputPrefabs.InputManager());
            input.SetPlayerController(AbstractPlatformUtil.Instance.PlayerController);
            input.SetControlType(ControlType.Mouse);
            return input;
        }

        /// <summary>
        /// A highlighted node with a box of the given height on the selectable layer, centred at height
        /// y, a distance z in front of the camera.
        /// </summary>
        private static Selectable Node(string name, Selectable parent, float y, float z, float height)
        {
            Selectable node = new GameObject(name).AddComponent<Selectable>();
            node.Parent = parent;
            node.Highlight = node.gameObject.AddComponent<Highlightable>();
            SelectableArea area = Child<SelectableArea>(node.gameObject, name + "Area");
            area.gameObject.layer = 11;
            area.transform.position = new Vector3(0, y, z);
            area.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, height, 0.1f);
            area.Selectable = node;
            return node;
        }

        /// <summary>
        /// Puts the pointer on the screen's middle column where it sees height y at depth 2.
        /// </summary>
        private static void MouseAt(float y)
        {
            float tan = (float)Math.Tan(Math.PI / 6);
            EngineLoop.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f * (1f + y / 2f / tan), 0);
            EngineLoop.Step(0.02f);
        }

        private static void Click(int button, int heldFrames = 1)
        {
            EngineLoop.SetMouseButton(button, true);
            Run(heldFrames * 0.02f);
            EngineLoop.SetMouseButton(button, false);
            EngineLoop.Step(0.02f);
        }

        [Fact]
        public void TheMouseHoversClicksAndRightClicksBack()
        {
            KTInputManager input = StartMouse();
            Selectable room = new GameObject("Room").AddComponent<Selectable>();
            Selectable bomb = Node("Bomb", room, 0, 2, 0.4f);
            Selectable binder = Node("Binder", room, -0.6f, 2, 0.2f);
            room.Children = new[] { bomb, binder };
            room.Init();
            Selectable wires = Node("Wires", bomb, 0.1f, 1.9f, 0.1f);
            Selectable keypad = Node("Keypad", bomb, -0.1f, 1.9f, 0.1f);
            bomb.Children = new[] { wires, keypad };
            bomb.Init();
            InteractiveObject keys = keypad.gameObject.AddComponent<InteractiveObject>();
            string pressed = "";
            keys.OnInteract += obj => pressed += "down ";
            keys.OnInteractEnded += obj => pressed += "up";
            input.RootSelectable = room;
            input.SelectRootDefault();
            EngineLoop.Step(0.02f);

            MouseAt(-0.6f);
            Assert.True(binder.Highlight.IsOn());
            MouseAt(0);
            Assert.False(binder.Highlight.IsOn());
            Assert.True(bomb.Highlight.IsOn());
            // The bomb's modules take no hits until the bomb is entered.
            MouseAt(-0.1f);
            Assert.False(keypad.Highlight.IsOn());
            Click(0);
            Assert.Same(bomb, input.SelectableManager.GetCurrentParent());

            MouseAt(-0.1f);
            Assert.True(keypad.Highlight.IsOn());
            Click(0);
            Assert.Same(keypad, input.GetCurrentSelectable());
            Assert.Equal("down up", pressed);

            // A right press held too long rotates the held object instead of going back; a short one
            // goes back.
            Click(1, 20);
            Assert.Same(keypad, input.GetCurrentSelectable());
            Click(1);
            Assert.Same(bomb, input.GetCurrentSelectable());
            Assert.Same(room, input.SelectableManager.GetCurrentParent());
            MouseAt(-0.1f);
            Assert.True(bomb.Highlight.IsOn());
            Assert.False(keypad.Highlight.IsOn());
        }

        /// <summary>
        /// Where the player's camera shows the point.
        /// </summary>
        private static Vector3 OnScreen(Vector3 point)
        {
            Camera camera = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera();
            Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (point - camera.transform.position);
            float tan = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / local.z / tan / aspect + 1f) / 2f * Screen.width, (local.y / local.z / tan + 1f) / 2f * Screen.height, 0f);
        }

        [Fact]
        public void WithTheMouseTheBinderInTheSetupRoomIsPickedUpAndAMissionStarted()
        {
            StartInSetupRoom();
            KTInputManager input = KTInputManager.Instance;
            Assert.Equal(ControlType.Gamepad, input.CurrentControlType);

            // A click hands the controls to the mouse.
            Click(0);
            Assert.Equal(ControlType.Mouse, input.CurrentControlType);
            BombBinder binder = UnityEngine.Object.FindObjectOfType<BombBinder>();
            Selectable binderSelectable = binder.GetComponent<Selectable>();
            int hovers = 0;
            binderSelectable.OnSelect += () => hovers++;
            EngineLoop.MousePosition = OnScreen(binder.transform.position);
            Run(0.04f);
            Assert.Equal(1, hovers);
            Assert.Null(input.SelectableManager.GetCurrentFloatingHoldable());

            Click(0);
            Run(1f);
            Assert.Same(binder.GetComponent<FloatingHoldable>(), input.SelectableManager.GetCurrentFloatingHoldable());
            // Picked up and opened on its contents.
            Assert.Same(binder, input.SelectableManager.GetCurrentParent().GetComponentInParent<BombBinder>());

            // The first mission's entry, then its start button.
            MissionTableOfContentsMissionEntry entry = binder.GetComponentsInChildren<MissionTableOfContentsMissionEntry>().First(e => e.MissionID == "firsttime");
            EngineLoop.MousePosition = OnScreen(entry.transform.position);
            Click(0);
            Run(1f);
            Assert.True(binder.MissionDetailPage.gameObject.activeInHierarchy);
            EngineLoop.MousePosition = OnScreen(binder.MissionDetailPage.StartButton.transform.position);
            Click(0);
            Run(3f);
            Assert.Equal("gameplayLoadingScene", Host.GameHost.SceneName);
        }

        [Fact]
        public void TheManualOpensAPageFromTheGridAndTurnsPagesFromTheKeyboard()
        {
            // The second screen takes a reader from the first loading screen on; space takes it
            // for the keyboard.
            StartInSetupRoom();
            Type("a", "down", "down", "a", "a");
            Run(3f);
            Press("space");
            Assert.Equal("manual grid: Introduction", Host.GameHost.Manual());
            Run(20f);

            Press("rightarrow");
            Assert.Equal("manual grid: The Button", Host.GameHost.Manual());
            Press("space");
            Assert.Equal("manual page: The Button", Host.GameHost.Manual());
            Press("rightarrow");
            Assert.Equal("manual page: Maze", Host.GameHost.Manual());

            // Two pages side by side start on an even page and turn two at a time.
            Press("t");
            Assert.Equal("manual page: Maze | Keypad", Host.GameHost.Manual());
            Press("leftarrow");
            Assert.Equal("manual page: Introduction | The Button", Host.GameHost.Manual());

            // Back to the grid on the page that was open.
            Press("backspace");
            Assert.Equal("manual grid: Introduction", Host.GameHost.Manual());
        }

        /// <summary>
        /// The manual's controls, giving out the action set they make for a device.
        /// </summary>
        private class ManualControls : InteractiveManualControls
        {
            public InteractiveManualActions ActionsFor(InputDevice device)
            {
                return CreateActionsAndData(device).actions;
            }
        }

        [Fact]
        public void TheBindingDisplayNamesTheBoundPadControlsAndKeys()
        {
            ButtonCalloutManager icons = new GameObject("ButtonCalloutManager").AddComponent<ButtonCalloutManager>();
            icons.IconButton_A = Mat("A");
            icons.IconButton_B = Mat("B");
            icons.Icon_DPad = Mat("DPad");
            GameObject displayObject = new GameObject("BindingDisplay");
            displayObject.SetActive(false);
            BindingDisplay display = displayObject.AddComponent<BindingDisplay>();
            display.ButtonCallout = Child<ButtonCallout>(displayObject, "ButtonCallout");
            display.ButtonCallout.Icon = Child<MeshRenderer>(display.ButtonCallout.gameObject, "Icon");
            display.ButtonCallout.FallbackText = Child<TextMeshPro>(display.ButtonCallout.gameObject, "Text");
            display.PlayerActions = new[] { "Change Selection Left", "Change Selection Right", "Select", "Deselect" };
            displayObject.SetActive(true);
            ManualControls controls = new GameObject("Controls").AddComponent<ManualControls>();
            EngineLoop.Step(0.02f);

            // A pad shows one icon per control, the d-pad once for both directions.
            display.SetPlayerActionSet(controls.ActionsFor(new InputDevice("Gamepad")));
            EngineLoop.Step(0.02f);
            ButtonCallout[] callouts = display.GetComponentsInChildren<ButtonCallout>();
            Assert.Equal(new[] { "DPad", "A", "B" }, Array.ConvertAll(callouts, c => c.Icon.gameObject.activeSelf ? c.Icon.sharedMaterial.name : null));

            // The keyboard (no device) names its keys.
            display.SetPlayerActionSet(controls.ActionsFor(InputDevice.Null));
            EngineLoop.Step(0.02f);
            callouts = display.GetComponentsInChildren<ButtonCallout>();
            Assert.Single(callouts);
            Assert.False(callouts[0].Icon.gameObject.activeSelf);
            Assert.Equal("Left, Right, Space, Backspace", callouts[0].FallbackText.text);
        }
    }
}
