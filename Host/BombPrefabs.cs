using System.Collections.Generic;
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
            return prefabs;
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
