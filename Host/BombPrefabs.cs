/*
 * Builds the controls tutorial screen: two practice bombs, their modules, wires and button, the
 * two instruction texts, and two diagrams whose graphics load by path. Selectables are linked both
 * ways. Each child's Parent names its holder, and the holder's Children array lists the child.
 * Every object is placed with a local position relative to the object it hangs under. Unlike the
 * audio objects, the screen does not go through GameHost.Prefab, so each call builds a new one.
 * RegisterResources must run before the diagram graphics are looked up by path; GameHost.Start
 * calls it after EngineLoop.Reset.
 */
using System.Collections.Generic;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// Bombs outside a round: the practice bombs of the controls tutorial. The round's bomb,
    /// modules and generator are in ModulePrefabs.
    /// </summary>
    public static class BombPrefabs
    {
        public static void RegisterResources()
        {
            // Registers the builder, not an object, so the diagram graphics are made only when
            // something loads that path.
            EngineLoop.RegisterResource("PC/ControlsDiagram", ControlsDiagramGraphics);
        }

        /// <summary>
        /// The practice bombs of the controls tutorial: the first with a set of wires (cutting the
        /// third moves on), the second with a wire module and a button, and the texts and diagrams
        /// that show each step.
        /// </summary>
        public static ControlsTutorialScreen ControlsTutorialScreen()
        {
            // A root object with no parent; the bombs, anchor, texts and diagrams all hang under
            // it.
            ControlsTutorialScreen screen = Add<ControlsTutorialScreen>(null, "ControlsTutorialScreen");
            // The screen's own selectable, whose only child is the first bomb; the second bomb is
            // not listed here.
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            GameObject root = screen.gameObject;

            // The bombs lie below the screen's text, side by side, their faces up (their y).
            screen.Bomb1 = PracticeBomb(root, "Bomb1");
            screen.Bomb1.transform.localPosition = new Vector3(-0.15f, -0.2f, 0f);
            Selectable wires1 = Module<TutorialWireSetComponent>(screen.Bomb1, "Wires");
            // Three wires, so the third wire the instructions name exists.
            wires1.GetComponent<TutorialWireSetComponent>().wires = Wires(wires1, 3);
            screen.Bomb1.Children = new Selectable[] { wires1 };
            selectable.Children = new Selectable[] { screen.Bomb1 };
            selectable.ChildRowLength = 2;
            selectable.Init();

            screen.Bomb2 = PracticeBomb(root, "Bomb2");
            screen.Bomb2.transform.localPosition = new Vector3(0.15f, -0.2f, 0f);
            screen.Bomb2WireModule = Module<TutorialWireSetComponent>(screen.Bomb2, "Wires");
            screen.Bomb2WireModule.GetComponent<TutorialWireSetComponent>().wires = Wires(screen.Bomb2WireModule, 3);
            Selectable buttonModule = Module<TutorialButtonComponent>(screen.Bomb2, "Button");
            PressableButton button = Add<PressableButton>(buttonModule.gameObject, "PressableButton");
            // A flat pointer box, 0.1 wide and deep but 0.02 high, lying on the module's face.
            Area(button.gameObject.AddComponent<Selectable>(), new Vector3(0.1f, 0.02f, 0.1f));
            button.Text = MenuPrefabs.Text(button.gameObject, "Label", "PRESS");
            // The button is the button module's only child.
            buttonModule.Children = new Selectable[] { button.GetComponent<Selectable>() };
            buttonModule.Init();
            buttonModule.GetComponent<TutorialButtonComponent>().button = button;
            screen.Bomb2.Children = new Selectable[] { screen.Bomb2WireModule, buttonModule };
            // These override the (0, 0.05, 0) that Module gave both. Each module's 0.2-wide box
            // then spans -0.21 to -0.01 or 0.01 to 0.21 in x, leaving a 0.02 gap between them.
            screen.Bomb2WireModule.transform.localPosition = new Vector3(-0.11f, 0.05f, 0f);
            buttonModule.transform.localPosition = new Vector3(0.11f, 0.05f, 0f);
            screen.Bomb2.ChildRowLength = 2;
            // The second bomb starts hidden.
            screen.Bomb2.gameObject.SetActive(false);

            screen.Bomb1PlacementAnchor = Child(root, "Bomb1PlacementAnchor").transform;
            // The anchor sits 0.3 further left than the first bomb, at x -0.45.
            screen.Bomb1PlacementAnchor.localPosition = new Vector3(-0.45f, -0.2f, 0f);
            screen.Bomb1HoldableTarget = Add<HoldableTarget>(root, "Bomb1HoldableTarget");
            // The in-world text is for headsets; this platform shows the other.
            screen.TutorialText = TutorialText(root, "TutorialText", screen);
            screen.TutorialText.gameObject.SetActive(false);
            screen.TutorialTextNonVR = TutorialText(root, "TutorialTextNonVR", screen);
            // Both diagrams load the same graphics, through an override with the same path.
            screen.DiagramFront = Diagram(root, "DiagramFront", screen);
            screen.DiagramRotated = Diagram(root, "DiagramRotated", screen);
            return screen;
        }

        /// <summary>
        /// The bomb's object carries its Selectable with a 0.25 by 0.1 by 0.2 pointer box, a
        /// Rigidbody and a FloatingHoldable, all added by Holdable.
        /// </summary>
        private static Selectable PracticeBomb(GameObject parent, string name)
        {
            GameObject bomb = Child(parent, name);
            Holdable(bomb, new Vector3(0.25f, 0.1f, 0.2f));
            return bomb.GetComponent<Selectable>();
        }

        /// <summary>
        /// The module component T sits on the same object as the module's selectable. Its Parent is
        /// set here, but the caller must still list the module in the bomb's Children.
        /// </summary>
        private static Selectable Module<T>(Selectable bomb, string name) where T : BombComponent
        {
            Selectable module = Add<Selectable>(bomb.gameObject, name);
            module.transform.localPosition = new Vector3(0f, 0.05f, 0f);
            Area(module, Vector3.one * 0.2f);
            module.Parent = bomb;
            module.gameObject.AddComponent<T>();
            return module;
        }

        /// <summary>
        /// Wires side by side.
        /// </summary>
        private static List<SnippableWire> Wires(Selectable module, int count)
        {
            // Positions trace as z = 0.05 - 0.05 * i: for three wires that is 0.05, 0 and -0.05.
            // The 0.04-deep boxes therefore leave a 0.01 gap between wires.
            List<SnippableWire> wires = new List<SnippableWire>();
            Selectable[] children = new Selectable[count];
            for (int i = 0; i < count; i++)
            {
                SnippableWire wire = ModulePrefabs.Wire(module.gameObject, "Wire" + i);
                children[i] = wire.GetComponent<Selectable>();
                // Rows down the module's face (its x and z, its top at +z).
                Area(children[i], new Vector3(0.14f, 0.02f, 0.04f));
                wire.transform.localPosition = new Vector3(0f, 0.01f, 0.05f - 0.05f * i);
                children[i].Parent = module;
                // The selection highlight is the one on the wire's WireBlack object.
                children[i].Highlight = wire.WireBlack.GetComponent<Highlightable>();
                wires.Add(wire);
            }
            module.Children = children;
            // Set to the wire count, which is 3 for both practice modules.
            module.ChildRowLength = count;
            return wires;
        }

        private static ControlsTutorialText TutorialText(GameObject parent, string name, ControlsTutorialScreen screen)
        {
            // Every instruction line is a TextMesh child of this text object, all at its origin.
            ControlsTutorialText text = Add<ControlsTutorialText>(parent, name);
            text.Screen = screen;
            text.VisualPing = Add<VisualPing>(text.gameObject, "VisualPing");
            text.VisualPing.gameObject.AddComponent<MeshRenderer>();
            text.VisualPing.gameObject.AddComponent<VertexColor>();
            text.SelectBombText = Line(text, "SelectBomb", "Select the bomb");
            // The overlay lines hold empty text, and GameHost.Describe skips any TextMesh whose
            // text is empty.
            text.SelectBombYellowText = Line(text, "SelectBombYellow", string.Empty);
            text.CutWireText = Line(text, "CutWire", "Cut the third wire");
            text.CutWireYellowText = Line(text, "CutWireYellow", string.Empty);
            text.CutWireBlueText = Line(text, "CutWireBlue", string.Empty);
            // The step of swapping bombs has one combined line and two split ones (A and B).
            text.SelectNewBombText = Line(text, "SelectNewBomb", "Put the bomb down and pick up the new one");
            text.SelectNewBombYellowText = Line(text, "SelectNewBombYellow", string.Empty);
            text.SelectNewBombAText = Line(text, "SelectNewBombA", "Put the bomb down");
            text.SelectNewBombBText = Line(text, "SelectNewBombB", "Pick up the new bomb");
            text.PressButtonText = Line(text, "PressButton", "Press the button");
            text.PressButtonYellowText = Line(text, "PressButtonYellow", string.Empty);
            text.PressButtonDeselectWiresText = Line(text, "PressButtonDeselectWires", "Back out of the wires, then press the button");
            text.PressButtonDeselectWiresYellowText = Line(text, "PressButtonDeselectWiresYellow", string.Empty);
            text.RotateText = Line(text, "Rotate", "Turn the bomb over");
            text.RotateYellowText = Line(text, "RotateYellow", string.Empty);
            text.InspectText = Line(text, "Inspect", "Look closer");
            text.InspectYellowText = Line(text, "InspectYellow", string.Empty);
            text.DeselectAndFinishText = Line(text, "DeselectAndFinish", "Put the bomb down to finish");
            text.DeselectAndFinishYellowText = Line(text, "DeselectAndFinishYellow", string.Empty);
            return text;
        }

        /// <summary>
        /// A line of instructions; the coloured overlays that pick out its key word carry no text
        /// of their own.
        /// </summary>
        private static TextMesh Line(ControlsTutorialText text, string name, string shown)
        {
            // Added at the text object's origin, so all lines start in the same place.
            TextMesh line = Add<TextMesh>(text.gameObject, name);
            line.text = shown;
            return line;
        }

        private static ControlsDiagram Diagram(GameObject parent, string name, ControlsTutorialScreen screen)
        {
            ControlsDiagram diagram = Add<ControlsDiagram>(parent, name);
            diagram.Screen = screen;
            diagram.GraphicsPrefabOverride = Add<PrefabOverride>(diagram.gameObject, "Graphics");
            // Matches the name of the graphics root that ControlsDiagramGraphics builds.
            diagram.GraphicsPrefabOverride.PathToPrefab = "ControlsDiagram";
            return diagram;
        }

        /// <summary>
        /// The controls diagram the tutorial loads by path (under the platform's resources folder).
        /// </summary>
        private static Object ControlsDiagramGraphics()
        {
            // The graphics root has six ChildTransparency children, one per pictured step, each
            // assigned to its own field.
            ControlsDiagramGraphics graphics = Add<ControlsDiagramGraphics>(null, "ControlsDiagram");
            graphics.BaseGraphic = Add<ChildTransparency>(graphics.gameObject, "Base");
            graphics.Select = Add<ChildTransparency>(graphics.gameObject, "Select");
            graphics.ChangeSelection = Add<ChildTransparency>(graphics.gameObject, "ChangeSelection");
            graphics.Deselect = Add<ChildTransparency>(graphics.gameObject, "Deselect");
            graphics.Rotate = Add<ChildTransparency>(graphics.gameObject, "Rotate");
            graphics.Inspect = Add<ChildTransparency>(graphics.gameObject, "Inspect");
            // Returns the GameObject rather than the component; the registered builder's return
            // type is Object.
            return graphics.gameObject;
        }
    }
}
