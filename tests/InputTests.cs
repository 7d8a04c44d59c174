using System;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The pointer and manual jobs: the mouse hovers, clicks and backs out through a ray from
    /// the player's camera; the Host's second-screen manual goes from its grid to its page view and
    /// turns pages from the keyboard, as the Host prints it.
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

        [Fact]
        public void TheManualOpensAPageFromTheGridAndTurnsPagesFromTheKeyboard()
        {
            // Space takes the second screen for the keyboard, already on the first visit to the
            // setup room.
            StartInSetupRoom();
            Press("space");
            Assert.Equal("manual grid: Introduction", Host.GameHost.Manual());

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
    }
}
