using System.Collections.Generic;
using Assets.Scripts.Missions;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The round's prefabs: the bomb generator with the bomb and module prefabs it builds from.
    /// </summary>
    public static class BombPrefabs
    {
        public static void RegisterResources()
        {
            EngineLoop.RegisterResource("PC/ControlsDiagram", ControlsDiagramGraphics);
        }

        /// <summary>
        /// The live holder of the round's prefabs (it keeps itself over scene loads).
        /// </summary>
        public static global::Prefabs RoundPrefabs()
        {
            global::Prefabs prefabs = Add<global::Prefabs>(null, "Prefabs");
            prefabs.BombGenerator = Prefab("BombGenerator", BombGenerator);
            return prefabs;
        }

        /// <summary>
        /// The generator with the one bomb case, the timer, the blank module and the modules it
        /// can build (the missions' and freeplay's base types that have a prefab here).
        /// </summary>
        private static BombGenerator BombGenerator()
        {
            BombGenerator generator = Add<BombGenerator>(null, "BombGenerator");
            generator.BombPrefabPool = Add<ObjectPool>(null, "BombPool");
            generator.BombPrefabPool.Default = Bomb().gameObject;
            generator.BombPrefabPool.Objects = new List<GameObject>();
            generator.timerComponentPrefab = Timer();
            generator.emptyComponentPrefab = Add<BombComponent>(null, "Empty");
            generator.emptyComponentPrefab.ComponentType = ComponentTypeEnum.Empty;
            generator.emptyComponentPrefab.IsSolvable = false;
            generator.componentPrefabs = new List<BombComponent> { WireSet(), BigButton(), Keypad() };
            return generator;
        }

        /// <summary>
        /// A case with a front and a rear face of six anchors each (two rows of three).
        /// </summary>
        private static Bomb Bomb()
        {
            Bomb bomb = Add<Bomb>(null, "Bomb");
            MenuPrefabs.Area(bomb.gameObject.AddComponent<Selectable>());
            bomb.gameObject.AddComponent<Rigidbody>();
            bomb.gameObject.AddComponent<FloatingHoldable>();
            bomb.visualTransform = Child(bomb.gameObject, "Visual").transform;
            bomb.Faces = new List<BombFace> { Face(bomb, "Front", 0f), Face(bomb, "Rear", 180f) };
            bomb.WidgetAreas = new List<GameObject> { Child(bomb.visualTransform.gameObject, "WidgetArea") };
            return bomb;
        }

        private static BombFace Face(Bomb bomb, string name, float yaw)
        {
            BombFace face = Add<BombFace>(bomb.visualTransform.gameObject, name);
            face.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            Selectable selectable = face.gameObject.AddComponent<Selectable>();
            selectable.ChildRowLength = 3;
            selectable.Parent = bomb.GetComponent<Selectable>();
            face.Anchors = new List<Transform>();
            face.TimerAnchors = new List<Transform>();
            face.Backings = new List<BombComponentBacking>();
            for (int i = 0; i < 6; i++)
            {
                Transform anchor = Child(face.gameObject, "Anchor" + i).transform;
                anchor.localPosition = new Vector3(0.2f * (i % 3) - 0.2f, 0.1f - 0.2f * (i / 3), -0.1f);
                face.Anchors.Add(anchor);
            }
            return face;
        }

        /// <summary>
        /// A module of type T with its status light; selectable with the given number of child
        /// slots.
        /// </summary>
        private static T Module<T>(string name, int slots) where T : BombComponent
        {
            T module = Add<T>(null, name);
            Selectable selectable = module.gameObject.AddComponent<Selectable>();
            selectable.Children = new Selectable[slots];
            MenuPrefabs.Area(selectable);
            module.StatusLightParent = Add<StatusLightParent>(module.gameObject, "StatusLightParent");
            StatusLight light = Add<StatusLight>(module.StatusLightParent.gameObject, "StatusLight");
            light.InactiveLight = Child(light.gameObject, "Inactive");
            light.PassLight = Child(light.gameObject, "Pass");
            light.StrikeLight = Child(light.gameObject, "Strike");
            module.StatusLightParent.StatusLight = light;
            return module;
        }

        private static Selectable Part(BombComponent module, string name, int index)
        {
            Selectable part = Add<Selectable>(module.gameObject, name);
            MenuPrefabs.Area(part);
            part.Parent = module.GetComponent<Selectable>();
            module.GetComponent<Selectable>().Children[index] = part;
            return part;
        }

        private static TimerComponent Timer()
        {
            TimerComponent timer = Add<TimerComponent>(null, "Timer");
            timer.text = MenuPrefabs.Text(timer.gameObject, "Display");
            timer.LightGlow = Add<Light>(timer.gameObject, "Glow");
            StrikeIndicator strikes = Add<StrikeIndicator>(timer.gameObject, "StrikeIndicator");
            strikes.WithStrikesMesh = Child(strikes.gameObject, "WithStrikes");
            strikes.WithoutStrikesMesh = Child(strikes.gameObject, "WithoutStrikes");
            strikes.InactiveStrikeIndicators = new GameObject[4];
            strikes.ActiveStrikeIndicators = new VertexColor[4];
            for (int i = 0; i < 4; i++)
            {
                strikes.InactiveStrikeIndicators[i] = Child(strikes.gameObject, "Inactive" + i);
                strikes.ActiveStrikeIndicators[i] = Add<VertexColor>(strikes.gameObject, "Active" + i);
            }
            timer.StrikeIndicator = strikes;
            return timer;
        }

        private static WireSetComponent WireSet()
        {
            WireSetComponent module = Module<WireSetComponent>("Wires", WireSetComponent.MAX_WIRES);
            module.wires = Wires(module.GetComponent<Selectable>(), WireSetComponent.MAX_WIRES);
            return module;
        }

        private static ButtonComponent BigButton()
        {
            ButtonComponent module = Module<ButtonComponent>("BigButton", 1);
            module.button = Part(module, "Button", 0).gameObject.AddComponent<PressableButton>();
            module.button.Text = MenuPrefabs.Text(module.button.gameObject, "Label");
            module.button.ButtonRenderer = module.button.gameObject.AddComponent<MeshRenderer>();
            module.button.ColorMaterials = new Material[System.Enum.GetNames(typeof(BombGame.ButtonColor)).Length];
            for (int i = 0; i < module.button.ColorMaterials.Length; i++)
            {
                module.button.ColorMaterials[i] = new Material(Shader.Find("Standard"));
                module.button.ColorMaterials[i].name = ((BombGame.ButtonColor)i).ToString();
            }
            module.LED_Off = Child(module.gameObject, "LED_Off");
            module.LED_Red = Child(module.gameObject, "LED_Red");
            module.LED_White = Child(module.gameObject, "LED_White");
            module.LED_Blue = Child(module.gameObject, "LED_Blue");
            module.LED_Yellow = Child(module.gameObject, "LED_Yellow");
            module.LidAnimator = module.gameObject.AddComponent<Animator>();
            return module;
        }

        private static KeypadComponent Keypad()
        {
            KeypadComponent module = Module<KeypadComponent>("Keypad", 4);
            module.GetComponent<Selectable>().ChildRowLength = 2;
            module.buttons = new KeypadButton[4];
            for (int i = 0; i < 4; i++)
            {
                KeypadButton button = Part(module, "Key" + i, i).gameObject.AddComponent<KeypadButton>();
                button.Text = MenuPrefabs.Text(button.gameObject, "Symbol");
                button.SymbolImage = Add<MeshRenderer>(button.gameObject, "SymbolImage").gameObject;
                button.ButtonVisual = Add<MeshRenderer>(button.gameObject, "Visual");
                button.LED_Off = Child(button.gameObject, "LED_Off");
                button.LED_Correct = Child(button.gameObject, "LED_Correct");
                button.LED_Wrong = Child(button.gameObject, "LED_Wrong");
                module.buttons[i] = button;
            }
            module.SymbolTextures = new Texture[SymbolPool.Symbols.Count];
            for (int i = 0; i < module.SymbolTextures.Length; i++)
            {
                module.SymbolTextures[i] = new Texture2D(1, 1);
            }
            return module;
        }

        /// <summary>
        /// The practice bombs of the controls tutorial: the first with a set of wires (cutting the
        /// third moves on), the second with a wire module and a button, and the texts and diagrams
        /// that show each step.
        /// </summary>
        public static ControlsTutorialScreen ControlsTutorialScreen()
        {
            ControlsTutorialScreen screen = Add<ControlsTutorialScreen>(null, "ControlsTutorialScreen");
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            GameObject root = screen.gameObject;

            screen.Bomb1 = PracticeBomb(root, "Bomb1");
            Selectable wires1 = Module<TutorialWireSetComponent>(screen.Bomb1, "Wires");
            wires1.GetComponent<TutorialWireSetComponent>().wires = Wires(wires1, 3);
            screen.Bomb1.Children = new Selectable[] { wires1 };
            selectable.Children = new Selectable[] { screen.Bomb1 };
            selectable.ChildRowLength = 2;

            screen.Bomb2 = PracticeBomb(root, "Bomb2");
            screen.Bomb2WireModule = Module<TutorialWireSetComponent>(screen.Bomb2, "Wires");
            screen.Bomb2WireModule.GetComponent<TutorialWireSetComponent>().wires = Wires(screen.Bomb2WireModule, 3);
            Selectable buttonModule = Module<TutorialButtonComponent>(screen.Bomb2, "Button");
            PressableButton button = Add<PressableButton>(buttonModule.gameObject, "PressableButton");
            MenuPrefabs.Area(button.gameObject.AddComponent<Selectable>());
            button.Text = MenuPrefabs.Text(button.gameObject, "Label", "PRESS");
            buttonModule.Children = new Selectable[] { button.GetComponent<Selectable>() };
            buttonModule.GetComponent<TutorialButtonComponent>().button = button;
            screen.Bomb2.Children = new Selectable[] { screen.Bomb2WireModule, buttonModule };
            screen.Bomb2.ChildRowLength = 2;
            screen.Bomb2.gameObject.SetActive(false);

            screen.Bomb1PlacementAnchor = Child(root, "Bomb1PlacementAnchor").transform;
            screen.Bomb1HoldableTarget = Add<HoldableTarget>(root, "Bomb1HoldableTarget");
            screen.TutorialText = TutorialText(root, "TutorialText", screen);
            screen.TutorialTextNonVR = TutorialText(root, "TutorialTextNonVR", screen);
            screen.DiagramFront = Diagram(root, "DiagramFront", screen);
            screen.DiagramRotated = Diagram(root, "DiagramRotated", screen);
            return screen;
        }

        private static Selectable PracticeBomb(GameObject parent, string name)
        {
            Selectable bomb = Add<Selectable>(parent, name);
            MenuPrefabs.Area(bomb);
            bomb.gameObject.AddComponent<Rigidbody>();
            bomb.gameObject.AddComponent<FloatingHoldable>();
            return bomb;
        }

        private static Selectable Module<T>(Selectable bomb, string name) where T : BombComponent
        {
            Selectable module = Add<Selectable>(bomb.gameObject, name);
            MenuPrefabs.Area(module);
            module.Parent = bomb;
            module.gameObject.AddComponent<T>();
            return module;
        }

        /// <summary>
        /// Wires side by side, each with its whole and snipped model per colour.
        /// </summary>
        private static List<SnippableWire> Wires(Selectable module, int count)
        {
            List<SnippableWire> wires = new List<SnippableWire>();
            Selectable[] children = new Selectable[count];
            for (int i = 0; i < count; i++)
            {
                SnippableWire wire = Add<SnippableWire>(module.gameObject, "Wire" + i);
                children[i] = wire.gameObject.AddComponent<Selectable>();
                MenuPrefabs.Area(children[i]);
                children[i].Parent = module;
                wire.WireBlack = WireModel(wire.gameObject, "Black", out wire.WireSnippedBlack);
                wire.WireBlue = WireModel(wire.gameObject, "Blue", out wire.WireSnippedBlue);
                wire.WireRed = WireModel(wire.gameObject, "Red", out wire.WireSnippedRed);
                wire.WireWhite = WireModel(wire.gameObject, "White", out wire.WireSnippedWhite);
                wire.WireYellow = WireModel(wire.gameObject, "Yellow", out wire.WireSnippedYellow);
                children[i].Highlight = wire.WireBlack.GetComponent<Highlightable>();
                wires.Add(wire);
            }
            module.Children = children;
            module.ChildRowLength = count;
            return wires;
        }

        private static GameObject WireModel(GameObject wire, string colour, out GameObject snipped)
        {
            GameObject models = Child(wire, colour);
            snipped = Add<Highlightable>(models, colour + "Snipped").gameObject;
            snipped.SetActive(false);
            return Add<Highlightable>(models, colour + "Whole").gameObject;
        }

        private static ControlsTutorialText TutorialText(GameObject parent, string name, ControlsTutorialScreen screen)
        {
            ControlsTutorialText text = Add<ControlsTutorialText>(parent, name);
            text.Screen = screen;
            text.VisualPing = Add<VisualPing>(text.gameObject, "VisualPing");
            text.VisualPing.gameObject.AddComponent<MeshRenderer>();
            text.VisualPing.gameObject.AddComponent<VertexColor>();
            text.SelectBombText = Line(text, "SelectBomb", "Select the bomb");
            text.SelectBombYellowText = Line(text, "SelectBombYellow", "Select");
            text.CutWireText = Line(text, "CutWire", "Cut the blue wire");
            text.CutWireYellowText = Line(text, "CutWireYellow", "Cut");
            text.CutWireBlueText = Line(text, "CutWireBlue", "blue");
            text.SelectNewBombText = Line(text, "SelectNewBomb", "Put the bomb down and pick up the new one");
            text.SelectNewBombYellowText = Line(text, "SelectNewBombYellow", "new");
            text.SelectNewBombAText = Line(text, "SelectNewBombA", "Put the bomb down");
            text.SelectNewBombBText = Line(text, "SelectNewBombB", "Pick up the new bomb");
            text.PressButtonText = Line(text, "PressButton", "Press the button");
            text.PressButtonYellowText = Line(text, "PressButtonYellow", "Press");
            text.PressButtonDeselectWiresText = Line(text, "PressButtonDeselectWires", "Back out of the wires, then press the button");
            text.PressButtonDeselectWiresYellowText = Line(text, "PressButtonDeselectWiresYellow", "Back");
            text.RotateText = Line(text, "Rotate", "Turn the bomb over");
            text.RotateYellowText = Line(text, "RotateYellow", "Turn");
            text.InspectText = Line(text, "Inspect", "Look closer");
            text.InspectYellowText = Line(text, "InspectYellow", "Look");
            text.DeselectAndFinishText = Line(text, "DeselectAndFinish", "Put the bomb down to finish");
            text.DeselectAndFinishYellowText = Line(text, "DeselectAndFinishYellow", "Put");
            return text;
        }

        private static TextMesh Line(ControlsTutorialText text, string name, string shown)
        {
            TextMesh line = Add<TextMesh>(text.gameObject, name);
            line.text = shown;
            return line;
        }

        private static ControlsDiagram Diagram(GameObject parent, string name, ControlsTutorialScreen screen)
        {
            ControlsDiagram diagram = Add<ControlsDiagram>(parent, name);
            diagram.Screen = screen;
            diagram.GraphicsPrefabOverride = Add<PrefabOverride>(diagram.gameObject, "Graphics");
            diagram.GraphicsPrefabOverride.PathToPrefab = "ControlsDiagram";
            return diagram;
        }

        /// <summary>
        /// The controls diagram the tutorial loads by path (under the platform's resources folder).
        /// </summary>
        private static Object ControlsDiagramGraphics()
        {
            ControlsDiagramGraphics graphics = Add<ControlsDiagramGraphics>(null, "ControlsDiagram");
            graphics.BaseGraphic = Add<ChildTransparency>(graphics.gameObject, "Base");
            graphics.Select = Add<ChildTransparency>(graphics.gameObject, "Select");
            graphics.ChangeSelection = Add<ChildTransparency>(graphics.gameObject, "ChangeSelection");
            graphics.Deselect = Add<ChildTransparency>(graphics.gameObject, "Deselect");
            graphics.Rotate = Add<ChildTransparency>(graphics.gameObject, "Rotate");
            graphics.Inspect = Add<ChildTransparency>(graphics.gameObject, "Inspect");
            return graphics.gameObject;
        }
    }
}
