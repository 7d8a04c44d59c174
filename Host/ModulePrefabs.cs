/*
 * Builds, in code, the bomb and module prefabs the game's own components expect. Each builder
 * hands a name and a construction lambda to Prefab, makes objects with Add and Child, and fills
 * the components' fields by hand. BombGenerator draws on the case, timer, empty, widget and module
 * builders, and GamePrefabs in turn calls BombGenerator. Most modules follow one path: Module
 * makes the root with its Selectable and status light, the builder adds parts, then Grid makes
 * those parts the Selectable's children and Slot places each on the 0.16-unit face with a pointer
 * box. A part already moved off the origin keeps its position, and a part that already has a
 * SelectableArea keeps its box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Prototype.GasVent;
using Assets.Scripts.Components;
using Assets.Scripts.Input;
using Assets.Scripts.KMComponents;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using TMPro;
using Trackables;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The bomb as the engine would load it from assets: the case, the timer, the empty component,
    /// the widgets and each module type, made of the game's own components with their Selectable
    /// grids; the generator that puts a bomb together from them, and the global Prefabs holder that
    /// the modules draw their timers, bars and lights from. Built once per engine reset.
    /// </summary>
    public static class ModulePrefabs
    {
        /// <summary>
        /// The generator GameplayState instantiates: the case pool, the timer, the empty component,
        /// the module types the missions name, and the widgets.
        /// </summary>
        public static BombGenerator BombGenerator()
        {
            return Prefab("BombGenerator", () =>
            {
                // A null parent makes the generator a root object; the pool, the widget generator
                // and everything else below hang off this same GameObject.
                BombGenerator generator = Add<BombGenerator>(null, "BombGenerator");
                // The case pool gets a Default from BombCase and an empty Objects list, so the
                // Default is the only case this builder supplies.
                generator.BombPrefabPool = generator.gameObject.AddComponent<ObjectPool>();
                generator.BombPrefabPool.Default = BombCase().gameObject;
                generator.BombPrefabPool.Objects = new List<GameObject>();
                generator.timerComponentPrefab = Timer();
                generator.emptyComponentPrefab = Empty();
                // Ten module types, two of them needy (NeedyKnob and NeedyCapacitor); the
                // prototype builders further down are left out of this list.
                generator.componentPrefabs = new List<BombComponent>
                {
                    Wires(), BigButton(), Keypad(), Simon(), Memory(), Morse(), WireSequence(), Maze(), NeedyKnob(), NeedyCapacitor()
                };
                // SerialNumber goes in RequiredWidgets and PortWidget in the optional Widgets
                // list; Areas starts empty here, while the case's own edge areas are set up in
                // BombCase as WidgetAreas.
                WidgetGenerator widgets = generator.gameObject.AddComponent<WidgetGenerator>();
                widgets.RequiredWidgets = new List<Widget> { SerialNumber() };
                widgets.Widgets = new List<Widget> { PortWidget() };
                widgets.Areas = new List<GameObject>();
                return generator;
            });
        }

        /// <summary>
        /// The game's global prefab holder; an instance of it sets Prefabs.Instance.
        /// </summary>
        public static Prefabs GamePrefabs()
        {
            return Prefab("Prefabs", () =>
            {
                Prefabs prefabs = Add<Prefabs>(null, "Prefabs");
                // This calls BombGenerator, so the generator prefab is reached both directly and
                // through Prefabs.BombGenerator.
                prefabs.BombGenerator = BombGenerator();
                prefabs.NeedyTimerPrefab = Add<NeedyTimer>(null, "NeedyTimer");
                // The needy timer's readout is a two-digit seven-segment display built by Display
                // below.
                prefabs.NeedyTimerPrefab.Display = Display(prefabs.NeedyTimerPrefab.gameObject, 2);
                prefabs.DeathBarPrefab = Add<DeathBar>(null, "DeathBar");
                // The death bar's Fill is the transform of a child renderer.
                prefabs.DeathBarPrefab.Fill = Add<MeshRenderer>(prefabs.DeathBarPrefab.gameObject, "Fill").transform;
                // Both stage-indicator LED prefabs are bare renderers with no other component.
                prefabs.StageIndicatorLED_On = Add<MeshRenderer>(null, "StageIndicatorLED_On").gameObject;
                prefabs.StageIndicatorLED_Off = Add<MeshRenderer>(null, "StageIndicatorLED_Off").gameObject;
                return prefabs;
            });
        }

        /// <summary>
        /// Two faces of 3 x 2 anchors (every anchor may take the timer), a backing behind each, and
        /// four edges for widgets, all under the visual transform; held like any floating holdable.
        /// </summary>
        private static Bomb BombCase()
        {
            return Prefab("Bomb", () =>
            {
                Bomb bomb = Add<Bomb>(null, "Bomb");
                // The holdable box has the same 0.7 x 0.2 x 0.5 size as the distance collider set
                // just below.
                FloatingHoldable holdable = Holdable(bomb.gameObject, new Vector3(0.7f, 0.2f, 0.5f));
                holdable.DistanceCollider = bomb.gameObject.AddComponent<BoxCollider>();
                holdable.DistanceCollider.size = new Vector3(0.7f, 0.2f, 0.5f);
                // Two slots, filled inside the face loop in the same order as bomb.Faces.
                holdable.Faces = new FaceSelectable[2];
                bomb.visualTransform = Child(bomb.gameObject, "Visual").transform;
                // The faces look up and down, as a held bomb is tilted to show its front face.
                bomb.visualTransform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                bomb.Faces = new List<BombFace>();
                // f = 0 builds the front face; f = 1 builds the rear face, turned 180 degrees
                // about y so that it looks the other way.
                for (int f = 0; f < 2; f++)
                {
                    BombFace face = Add<BombFace>(bomb.visualTransform.gameObject, f == 0 ? "FrontFace" : "RearFace");
                    face.transform.localRotation = Quaternion.Euler(0f, 180f * f, 0f);
                    face.Anchors = new List<Transform>();
                    face.TimerAnchors = new List<Transform>();
                    face.Backings = new List<BombComponentBacking>();
                    // Anchor a sits in column a % 3 and row a / 3: columns at x = -0.22, 0 and
                    // 0.22, the first row at y = 0.11 and the second at -0.11. For example, anchor
                    // 4 lands at (0, -0.11, -0.09).
                    for (int a = 0; a < 6; a++)
                    {
                        Transform anchor = Child(face.gameObject, "Anchor" + a).transform;
                        anchor.localPosition = new Vector3(0.22f * (a % 3 - 1), a < 3 ? 0.11f : -0.11f, -0.09f);
                        // A module's top (its y) out of the face.
                        anchor.localRotation = Quaternion.Euler(-90f, 0f, 0f);
                        // Every anchor gets its own backing with Normal and Deep children. Anchors
                        // and Backings are appended together, so index i in one list matches index
                        // i in the other.
                        BombComponentBacking backing = Add<BombComponentBacking>(anchor.gameObject, "Backing");
                        backing.BackingNormal = Child(backing.gameObject, "Normal");
                        backing.BackingDeep = Child(backing.gameObject, "Deep");
                        face.Anchors.Add(anchor);
                        face.Backings.Add(backing);
                    }
                    Selectable faceSelectable = face.gameObject.AddComponent<Selectable>();
                    // Three per row matches the three columns of anchors; the face Selectable's
                    // Children are not set here.
                    faceSelectable.ChildRowLength = 3;
                    holdable.Faces[f] = new FaceSelectable { Face = f == 0 ? FaceEnum.Front : FaceEnum.Rear, Selectable = faceSelectable };
                    bomb.Faces.Add(face);
                }
                // A widget unit is a tenth of a bomb unit: the edges sit under a holder scaled so.
                GameObject edges = Child(bomb.visualTransform.gameObject, "WidgetEdges");
                // Positions and scales below are therefore in widget units: 2.3 here is 0.23 on
                // the case.
                edges.transform.localScale = Vector3.one * 0.1f;
                bomb.WidgetAreas = new List<GameObject>();
                // Top, left, bottom and right, each area's local y pointing out of the case.
                for (int side = 0; side < 4; side++)
                {
                    GameObject area = Child(edges, "WidgetArea");
                    area.transform.localRotation = Quaternion.Euler(0f, 0f, 90f * side);
                    // Rotating up by 90 degrees per side gives (0, 2.3, 0) for side 0, (-3.4, 0,
                    // 0) for side 1, (0, -2.3, 0) for side 2 and (3.4, 0, 0) for side 3.
                    area.transform.localPosition = area.transform.localRotation * Vector3.up * (side % 2 == 0 ? 2.3f : 3.4f);
                    // The long top and bottom edges are scaled 4 along x and the short sides 2;
                    // both widgets built below take SizeX 2.
                    area.transform.localScale = new Vector3(side % 2 == 0 ? 4f : 2f, 1f, 1f);
                    bomb.WidgetAreas.Add(area);
                }
                return bomb;
            });
        }

        /// <summary>
        /// The clock with its display, glow and strike indicator of four slots (up to five strikes).
        /// </summary>
        private static TimerComponent Timer()
        {
            return Prefab("TimerComponent", () =>
            {
                // The timer is built with Add rather than Module, so it has no status light.
                TimerComponent timer = Add<TimerComponent>(null, "TimerComponent");
                timer.ComponentType = ComponentTypeEnum.Timer;
                timer.IsSolvable = false;
                timer.text = Add<TextMeshPro>(timer.gameObject, "TimerText");
                timer.LightGlow = Add<Light>(timer.gameObject, "LightGlow");
                StrikeIndicator strikes = timer.StrikeIndicator = Add<StrikeIndicator>(timer.gameObject, "StrikeIndicator");
                strikes.WithStrikesMesh = Child(strikes.gameObject, "WithStrikes");
                strikes.WithoutStrikesMesh = Child(strikes.gameObject, "WithoutStrikes");
                // The four off markers and the four lit VertexColor markers are parallel arrays
                // under WithStrikes, paired by index.
                strikes.InactiveStrikeIndicators = new GameObject[4];
                strikes.ActiveStrikeIndicators = new VertexColor[4];
                for (int i = 0; i < 4; i++)
                {
                    strikes.InactiveStrikeIndicators[i] = Add<MeshRenderer>(strikes.WithStrikesMesh, "StrikeOff" + i).gameObject;
                    strikes.ActiveStrikeIndicators[i] = Add<VertexColor>(strikes.WithStrikesMesh, "StrikeOn" + i);
                    // Each lit marker also gets a renderer on its own object.
                    strikes.ActiveStrikeIndicators[i].gameObject.AddComponent<MeshRenderer>();
                }
                strikes.RedColour = Color.red;
                strikes.GreenColour = Color.green;
                // The red and green colours and this 0.25 blink rate are handed to
                // StrikeIndicator, which decides how to use them.
                strikes.PanicBlinkRate = 0.25f;
                return timer;
            });
        }

        /// <summary>
        /// A filler for anchors no module takes: not solvable, and made with Add alone, so unlike
        /// Module's output it has no Selectable and no status light.
        /// </summary>
        private static BombComponent Empty()
        {
            return Prefab("Empty", () =>
            {
                BombComponent empty = Add<BombComponent>(null, "Empty");
                empty.ComponentType = ComponentTypeEnum.Empty;
                empty.IsSolvable = false;
                return empty;
            });
        }

        private static SerialNumber SerialNumber()
        {
            return Prefab("SerialNumber", () =>
            {
                SerialNumber serial = Add<SerialNumber>(null, "SerialNumber");
                // Two widget units wide, the same as the port widget.
                serial.SizeX = 2;
                serial.SerialText = Add<TextMeshPro>(serial.gameObject, "SerialText");
                return serial;
            });
        }

        private static PortWidget PortWidget()
        {
            return Prefab("PortWidget", () =>
            {
                PortWidget widget = Add<PortWidget>(null, "PortWidget");
                widget.SizeX = 2;
                widget.PortGroups = new List<GameObject>();
                // Two plates: the first holds DVI, PS2, RJ45 and StereoRCA, the second Parallel
                // and Serial. Inside this class the simple name PortWidget in an expression finds
                // the PortWidget method, so the array elements need global::, while the type
                // positions of the foreach look only at types.
                foreach (PortWidget.PortType[] group in new[]
                {
                    new[] { global::PortWidget.PortType.DVI, global::PortWidget.PortType.PS2, global::PortWidget.PortType.RJ45, global::PortWidget.PortType.StereoRCA },
                    new[] { global::PortWidget.PortType.Parallel, global::PortWidget.PortType.Serial }
                })
                {
                    GameObject plate = Child(widget.gameObject, "PortGroup");
                    foreach (PortWidget.PortType type in group)
                    {
                        // Each port's object is named after its PortType value.
                        Add<Port>(plate, type.ToString()).PortType = type;
                    }
                    widget.PortGroups.Add(plate);
                }
                return widget;
            });
        }

        private static WireSetComponent Wires()
        {
            return Prefab("Wires", () =>
            {
                WireSetComponent module = Module<WireSetComponent>("Wires", ComponentTypeEnum.Wires);
                module.wires = new List<SnippableWire>();
                // The wires form a single column of MAX_WIRES rows, wire 0 at the top: Slot gives
                // row i a depth of 0.16 / MAX_WIRES and puts it at z = 0.08 - depth * (i + 0.5).
                for (int i = 0; i < WireSetComponent.MAX_WIRES; i++)
                {
                    module.wires.Add(Wire(module.gameObject, "Wire" + i));
                    Slot(module.wires[i], i, 1, WireSetComponent.MAX_WIRES);
                }
                // Start fills the slots with the wires it keeps.
                Grid(module, 1, new Component[WireSetComponent.MAX_WIRES]);
                return module;
            });
        }

        private static ButtonComponent BigButton()
        {
            return Prefab("BigButton", () =>
            {
                ButtonComponent module = Module<ButtonComponent>("BigButton", ComponentTypeEnum.BigButton);
                PressableButton button = module.button = Add<PressableButton>(module.gameObject, "Button");
                button.Text = Add<TextMeshPro>(button.gameObject, "Label");
                button.ButtonRenderer = button.gameObject.AddComponent<MeshRenderer>();
                // One Standard-shader material per ButtonColor name, in the order Enum.GetNames
                // returns, which is the enum's value order; each material is named after its
                // colour.
                button.ColorMaterials = Enum.GetNames(typeof(BombGame.ButtonColor)).Select(colour => new Material(Shader.Find("Standard")) { name = colour }).ToArray();
                module.LED_Off = Child(module.gameObject, "LED_Off");
                module.LED_Red = Child(module.gameObject, "LED_Red");
                module.LED_White = Child(module.gameObject, "LED_White");
                module.LED_Blue = Child(module.gameObject, "LED_Blue");
                module.LED_Yellow = Child(module.gameObject, "LED_Yellow");
                // The lid Animator sits on its own child object named Lid.
                module.LidAnimator = Add<Animator>(module.gameObject, "Lid");
                // A one-cell grid: Slot centres the button at (0, 0.01, 0) with a 0.144 x 0.02 x
                // 0.144 box, which is 90% of the whole face.
                Grid(module, 1, button);
                return module;
            });
        }

        private static KeypadComponent Keypad()
        {
            return Prefab("Keypad", () =>
            {
                KeypadComponent module = Module<KeypadComponent>("Keypad", ComponentTypeEnum.Keypad);
                module.buttons = Buttons<KeypadButton>(module, 4);
                foreach (KeypadButton button in module.buttons)
                {
                    button.SymbolImage = Add<MeshRenderer>(button.gameObject, "Symbol").gameObject;
                }
                // One 1 x 1 placeholder texture per SymbolPool entry, named after that entry.
                module.SymbolTextures = SymbolPool.Symbols.Select(symbol => new Texture2D(1, 1) { name = symbol }).ToArray();
                // Two per row: the cells are 0.08 square, so button 0 sits at (-0.04, 0.01, 0.04)
                // and button 3 at (0.04, 0.01, -0.04).
                Grid(module, 2, module.buttons);
                return module;
            });
        }

        private static SimonComponent Simon()
        {
            return Prefab("Simon", () =>
            {
                SimonComponent module = Module<SimonComponent>("Simon", ComponentTypeEnum.Simon);
                module.toneGenerator = module.gameObject.AddComponent<ToneGenerator>();
                module.buttons = Buttons<SimonButton>(module, 4);
                foreach (SimonButton button in module.buttons)
                {
                    // The Animators get no controller here.
                    button.gameObject.AddComponent<Animator>();
                }
                Grid(module, 2, module.buttons);
                return module;
            });
        }

        private static MemoryComponent Memory()
        {
            return Prefab("Memory", () =>
            {
                MemoryComponent module = Module<MemoryComponent>("Memory", ComponentTypeEnum.Memory);
                module.Buttons = Buttons<KeypadButton>(module, 4);
                module.DisplayText = Text(module.gameObject, "Display");
                module.StageIndicator = Add<StageIndicatorBar>(module.gameObject, "StageIndicator");
                // The bar's stage count comes straight from MemoryComponent.NUM_STAGES.
                module.StageIndicator.NumStages = MemoryComponent.NUM_STAGES;
                // Four columns for four buttons make a single row, (4 + 3) / 4 = 1: each cell is
                // 0.04 wide and the full 0.16 deep, with the buttons at x = -0.06, -0.02, 0.02 and
                // 0.06.
                Grid(module, 4, module.Buttons);
                return module;
            });
        }

        private static MorseCodeComponent Morse()
        {
            return Prefab("Morse", () =>
            {
                MorseCodeComponent module = Module<MorseCodeComponent>("Morse", ComponentTypeEnum.Morse);
                module.LEDLit = Child(module.gameObject, "LEDLit");
                module.LEDUnlit = Child(module.gameObject, "LEDUnlit");
                module.DisplayText = Text(module.gameObject, "Display");
                // The order here decides the roles: index 0 is down, 1 is up and 2 is transmit.
                KeypadButton[] buttons = Buttons<KeypadButton>(module, 3);
                module.DownButton = buttons[0];
                module.UpButton = buttons[1];
                module.TransmitButton = buttons[2];
                // Three buttons in rows of two make (3 + 1) / 2 = 2 rows of 0.08 cells: down at
                // the top left, up at the top right, transmit at the bottom left, and the fourth
                // cell left empty.
                Grid(module, 2, buttons);
                return module;
            });
        }

        private static WireSequenceComponent WireSequence()
        {
            return Prefab("WireSequence", () =>
            {
                WireSequenceComponent module = Module<WireSequenceComponent>("WireSequence", ComponentTypeEnum.WireSequence);
                module.StageIndicator = Add<StageIndicatorBar>(module.gameObject, "StageIndicator");
                // The bar has one stage per page of the rule set.
                module.StageIndicator.NumStages = WireSequenceRuleSetGenerator.NUM_PAGES;
                // The page buttons at the face's right edge, clear of the wires.
                module.UpButton = Add<InteractiveObject>(module.gameObject, "Up").gameObject.AddComponent<Selectable>();
                module.DownButton = Add<InteractiveObject>(module.gameObject, "Down").gameObject.AddComponent<Selectable>();
                foreach (Selectable button in new[] { module.UpButton, module.DownButton })
                {
                    // Both buttons are set away from the origin here, so the Grid call further
                    // down leaves their positions as they are.
                    button.transform.localPosition = new Vector3(0.065f, 0.01f, button == module.UpButton ? 0.04f : -0.04f);
                    Area(button, new Vector3(0.025f, 0.02f, 0.03f));
                }
                module.PageAnchor = Child(module.gameObject, "PageAnchor");
                // The page template is a prefab of its own under its own name, built the first
                // time the lambda runs.
                module.PagePrefab = Prefab("WireSequencePage", () =>
                {
                    WireSequencePage page = Add<WireSequencePage>(null, "WireSequencePage");
                    page.OneText = Add<TextMeshPro>(page.gameObject, "One");
                    page.TwoText = Add<TextMeshPro>(page.gameObject, "Two");
                    page.ThreeText = Add<TextMeshPro>(page.gameObject, "Three");
                    // One wire for each label and target; InitPage keeps the ones its page uses.
                    // Labels down the left of the face, targets down the right (rows 4 cm apart
                    // from its top), each wire a thin box from one to the other.
                    page.Wires = new List<WireSequenceWire>();
                    int perPage = WireSequenceRuleSetGenerator.NUM_PER_PAGE;
                    // perPage squared wires: one for every pairing of a label with a target.
                    for (int i = 0; i < perPage * perPage; i++)
                    {
                        // Wire i runs from label i / perPage + 1 to target letter 'A' + i %
                        // perPage; for example, with perPage 3, i = 5 is named Wire2ToC.
                        WireSequenceWire wire = Add<WireSequenceWire>(page.gameObject, string.Format("Wire{0}To{1}", i / perPage + 1, (char)('A' + i % perPage)));
                        // Row r sits at z = 0.04 * (1 - r), so rows 0, 1 and 2 are at 0.04, 0 and
                        // -0.04.
                        float from = 0.04f * (1 - i / perPage), to = 0.04f * (1 - i % perPage);
                        wire.transform.localPosition = new Vector3(0f, 0.01f, (from + to) / 2f);
                        // The wire spans 0.1 in x and from - to in z. From 0.04 down to -0.04 it
                        // is turned atan2(0.08, 0.1), about 38.7 degrees, and the box length just
                        // below is sqrt(0.01 + 0.0064), about 0.128.
                        wire.transform.localRotation = Quaternion.Euler(0f, (float)(Math.Atan2(from - to, 0.1) * 180.0 / Math.PI), 0f);
                        Area(wire.gameObject.AddComponent<Selectable>(), new Vector3((float)Math.Sqrt(0.01 + (to - from) * (to - from)), 0.01f, 0.008f));
                        wire.UnsnippedModel = Child(wire.gameObject, "Unsnipped");
                        wire.SnippedModel = Add<Highlightable>(wire.gameObject, "Snipped").gameObject;
                        // A fresh wire shows as unsnipped; the wire object itself starts inactive.
                        wire.SnippedModel.SetActive(false);
                        wire.gameObject.SetActive(false);
                        page.Wires.Add(wire);
                    }
                    return page;
                });
                // One column holding Up then Down.
                Grid(module, 1, module.UpButton, module.DownButton);
                return module;
            });
        }

        private static InvisibleWallsComponent Maze()
        {
            return Prefab("Maze", () =>
            {
                InvisibleWallsComponent module = Module<InvisibleWallsComponent>("Maze", ComponentTypeEnum.Maze);
                module.Background = Child(module.gameObject, "Background");
                // The background is scaled to a tenth, so its 1 x 0.01 x 1 collider covers 0.1 x
                // 0.001 x 0.1 of the module.
                module.Background.transform.localScale = Vector3.one * 0.1f;
                module.Background.AddComponent<BoxCollider>().size = new Vector3(1f, 0.01f, 1f);
                module.ScreenOn = Child(module.gameObject, "ScreenOn");
                module.ScreenOff = Child(module.gameObject, "ScreenOff");
                // The cell prototype hangs under the background and starts inactive, with its
                // player and identifier markers off; Goal is left active.
                InvisibleMazeCell cell = module.CellProto = Add<InvisibleMazeCell>(module.Background, "Cell");
                cell.gameObject.AddComponent<MeshRenderer>();
                cell.PlayerIndicator = Child(cell.gameObject, "Player");
                cell.Identifier1 = Child(cell.gameObject, "Identifier1");
                cell.Identifier2 = Child(cell.gameObject, "Identifier2");
                cell.Goal = Child(cell.gameObject, "Goal");
                cell.PlayerIndicator.SetActive(false);
                cell.Identifier1.SetActive(false);
                cell.Identifier2.SetActive(false);
                cell.gameObject.SetActive(false);
                // The wall template is a nested prefab: a bare object with one Quad renderer
                // child.
                cell.WallPrefab = Prefab("MazeWall", () =>
                {
                    GameObject wall = new GameObject("Wall");
                    Add<MeshRenderer>(wall, "Quad");
                    return wall;
                });
                // The arrows by ButtonDown's index: up, left, right, down.
                KeypadButton[] arrows = new[] { "Up", "Left", "Right", "Down" }.Select(direction => Button<KeypadButton>(module.gameObject, direction)).ToArray();
                module.Buttons = arrows.ToList();
                // A 3 x 3 grid with the arrows in the odd cells: Up at the top centre, Left and
                // Right on the middle row, Down at the bottom centre. Each cell is 0.16 / 3, about
                // 0.053, so Up sits at z of about 0.053.
                Grid(module, 3, null, arrows[0], null, arrows[1], null, arrows[2], null, arrows[3], null);
                return module;
            });
        }

        private static NeedyKnobComponent NeedyKnob()
        {
            return Prefab("NeedyKnob", () =>
            {
                // Passing false for statusLight leaves this needy module without a
                // StatusLightParent.
                NeedyKnobComponent module = Module<NeedyKnobComponent>("NeedyKnob", ComponentTypeEnum.NeedyKnob, false);
                module.IsSolvable = false;
                module.RotationBacking = Add<Rotater>(module.gameObject, "Backing");
                module.PointingKnob = Add<PointingKnob>(module.gameObject, "Knob");
                // Twelve LEDs, each with its own off, pass and strike children; only the knob goes
                // into the Selectable grid.
                module.LEDs = new NeedyKnobLED[12];
                for (int i = 0; i < module.LEDs.Length; i++)
                {
                    NeedyKnobLED led = module.LEDs[i] = Add<NeedyKnobLED>(module.gameObject, "LED" + i);
                    led.OffLight = Child(led.gameObject, "Off");
                    led.PassLight = Child(led.gameObject, "Pass");
                    led.StrikeLight = Child(led.gameObject, "Strike");
                }
                // The rotating backing and the LEDs stay outside the grid; the knob is the only
                // child.
                Grid(module, 1, module.PointingKnob);
                return module;
            });
        }

        private static NeedyDischargeComponent NeedyCapacitor()
        {
            return Prefab("NeedyCapacitor", () =>
            {
                NeedyDischargeComponent module = Module<NeedyDischargeComponent>("NeedyCapacitor", ComponentTypeEnum.NeedyCapacitor, false);
                module.IsSolvable = false;
                module.DeathBarParent = Add<DeathBarParent>(module.gameObject, "DeathBarParent");
                module.DischargeButton = Add<SpringedSwitch>(module.gameObject, "Lever");
                // The lever tips -40 degrees about x when pushed.
                module.DischargeButton.RotationPushed = new Vector3(-40f, 0f, 0f);
                module.DischargeLight = Add<LightBulb>(module.gameObject, "LightBulb");
                module.DischargeLight.gameObject.AddComponent<MeshRenderer>();
                module.DischargeLight.Glow = Add<VertexColor>(module.DischargeLight.gameObject, "Glow");
                module.DischargeLight.Glow.gameObject.AddComponent<MeshRenderer>();
                module.Capacitor = Add<Capacitor>(module.gameObject, "Capacitor");
                module.Capacitor.IntactCapacitor = Child(module.Capacitor.gameObject, "Intact");
                module.Capacitor.ExplodedCapacitor = Child(module.Capacitor.gameObject, "Exploded");
                // The capacitor starts intact, with its exploded model hidden.
                module.Capacitor.ExplodedCapacitor.SetActive(false);
                module.ToneGenerator = module.gameObject.AddComponent<ToneGenerator>();
                // The top tone is four times the bottom one (880 / 220).
                module.MinTone = 220f;
                module.MaxTone = 880f;
                module.ToneStartTime = 20f;
                Grid(module, 1, module.DischargeButton);
                return module;
            });
        }

        // The prototype modules: no mission names them, so they are not in the generator.

        public static TicTacToeComponent TicTacToe()
        {
            return Prefab("TicTacToe", () =>
            {
                // A null type leaves ComponentType at whatever the component starts with.
                TicTacToeComponent module = Module<TicTacToeComponent>("TicTacToe", null);
                // The button template is a separate prefab, given a 0.027 square box before Grid
                // could ever size it.
                module.ButtonPrefab = Prefab("TicTacToeButton", () =>
                {
                    KeypadButton button = Button<KeypadButton>(null, "TicTacToeButton");
                    Area(button.GetComponent<Selectable>(), new Vector3(0.027f, 0.01f, 0.027f));
                    return button;
                });
                module.ButtonScale = 1f;
                module.ButtonAnchors = new GameObject[9];
                for (int i = 0; i < module.ButtonAnchors.Length; i++)
                {
                    module.ButtonAnchors[i] = Child(module.gameObject, "Anchor" + i);
                    // A 3 x 3 layout, 0.03 apart: anchor 0 is the top left at (-0.03, 0, 0.03) and
                    // anchor 8 the bottom right at (0.03, 0, -0.03). This module gets no Grid
                    // call, so its Selectable is given no children here.
                    module.ButtonAnchors[i].transform.localPosition = new Vector3(0.03f * (i % 3 - 1), 0f, 0.03f * (1 - i / 3));
                }
                return module;
            });
        }

        public static MusicComponent Music()
        {
            return Prefab("Music", () =>
            {
                MusicComponent module = Module<MusicComponent>("Music", null);
                module.toneGenerator = module.gameObject.AddComponent<ToneGenerator>();
                // Play, then Stop.
                module.buttons = Buttons<KeypadButton>(module, 2);
                // Two buttons in one row: cells 0.08 wide and 0.16 deep, with Play at x = -0.04
                // and Stop at x = 0.04.
                Grid(module, 2, module.buttons);
                return module;
            });
        }

        public static OscilloscopeComponent Oscilloscope()
        {
            return Prefab("Oscilloscope", () =>
            {
                OscilloscopeComponent module = Module<OscilloscopeComponent>("Oscilloscope", null);
                Oscilloscope screen = module.Display = Add<Oscilloscope>(module.gameObject, "Screen");
                screen.gameObject.AddComponent<MeshRenderer>();
                // The chained assignment sets all three values to 64.
                screen.MaxX = screen.MaxY = screen.Samples = 64;
                // The screen holds a link back to its module.
                screen.ParentComponent = module;
                Grid(module, 1, screen);
                return module;
            });
        }

        public static ICPathComponent ICPath()
        {
            return Prefab("ICPath", () =>
            {
                ICPathComponent module = Module<ICPathComponent>("ICPath", null);
                // The chip template is a nested prefab with its two child objects and a TextMesh
                // label.
                module.ChipPrefab = Prefab("ICChip", () =>
                {
                    ICChip chip = Add<ICChip>(null, "ICChip");
                    chip.IC2 = Child(chip.gameObject, "IC2");
                    chip.IC3 = Child(chip.gameObject, "IC3");
                    chip.Label = Add<TextMesh>(chip.gameObject, "Label");
                    return chip;
                });
                module.TopLeft = Child(module.gameObject, "TopLeft");
                module.TopLeft.transform.localPosition = new Vector3(-0.06f, 0f, 0.05f);
                // The chips are laid out from TopLeft at (-0.06, 0, 0.05) with these gaps.
                module.ChipHSpacing = 0.02f;
                module.ChipVSpacing = 0.03f;
                module.HotLights = new StatusLight[7];
                module.Wires = new SnippableWire[7];
                // Seven hot lights and seven wires; only the wires go into the grid.
                for (int i = 0; i < 7; i++)
                {
                    module.HotLights[i] = Light(module.gameObject, "HotLight" + i);
                    module.Wires[i] = Wire(module.gameObject, "Wire" + i);
                }
                // Seven columns for seven wires make a single row of cells 0.16 / 7 wide, about
                // 0.023, each the full face deep.
                Grid(module, 7, module.Wires);
                return module;
            });
        }

        public static RhythmHeavenComponent Rhythm()
        {
            return Prefab("Rhythm", () =>
            {
                RhythmHeavenComponent module = Module<RhythmHeavenComponent>("Rhythm", null);
                module.SubComponents = Add<SubComponentMachine>(module.gameObject, "SubComponents");
                // Enum.GetValues lists the types in value order; Skip(1) drops the first, and
                // every other type gets a named child with its Selectable.
                module.SubComponents.SubComponentObjects = ((RhythmSubComponent.SubComponentType[])Enum.GetValues(typeof(RhythmSubComponent.SubComponentType)))
                    .Skip(1).Select(type =>
                    {
                        RhythmSubComponent part = Add<RhythmSubComponent>(module.SubComponents.gameObject, type.ToString());
                        part.Type = type;
                        part.gameObject.AddComponent<Selectable>();
                        return part;
                    }).ToArray();
                module.Indicator = Add<ScrollingIndicator>(module.gameObject, "Indicator");
                module.Indicator.gameObject.AddComponent<MeshRenderer>();
                module.Indicator.IndicatorMarker = Child(module.Indicator.gameObject, "Marker").transform;
                module.ActionFeedback = Add<Animator>(module.gameObject, "ActionFeedback");
                module.ActionFeedbackGlow = module.ActionFeedback.gameObject.AddComponent<VertexColor>();
                module.LightGlowAnimator = Add<Animator>(module.gameObject, "LightGlow");
                module.TimePerCycle = 2.0;
                module.TickLeadInTime = 0.2;
                module.QuarterTickLeadInTime = 0.1;
                module.HitLeadInTime = 0.1;
                module.FillerLeadInTime = 0.05;
                module.HitValue = 4.0 / 6.0;
                module.ValidRegion = 0.1;
                // One column, one subcomponent per row, in enum order.
                Grid(module, 1, module.SubComponents.SubComponentObjects);
                return module;
            });
        }

        public static GasVentComponent GasVent()
        {
            return Prefab("GasVent", () =>
            {
                GasVentComponent module = Module<GasVentComponent>("GasVent", null);
                module.ReadButtons = Buttons<KeypadButton>(module, 2);
                module.VentButtons = Buttons<KeypadButton>(module, 2);
                // The readout is a two-digit display, like the needy timer's.
                module.Readout = Display(module.gameObject, 2);
                // Two per row: the read buttons fill the top row and the vent buttons the bottom
                // row, because the read buttons come first in the concatenated array.
                Grid(module, 2, module.ReadButtons.Concat(module.VentButtons).ToArray());
                return module;
            });
        }

        public static TestKeypad TestKeypad()
        {
            return Prefab("TestKeypad", () =>
            {
                TestKeypad module = Module<TestKeypad>("TestKeypad", null);
                module.buttons = Buttons<KeypadButton>(module, 4);
                // The same 2 x 2 layout as the Keypad module.
                Grid(module, 2, module.buttons);
                return module;
            });
        }

        /// <summary>
        /// A module with its Selectable and, unless it is needy, its status light.
        /// </summary>
        private static T Module<T>(string name, ComponentTypeEnum? type, bool statusLight = true) where T : BombComponent
        {
            // The module is a root object; callers add its parts and then call Grid.
            T module = Add<T>(null, name);
            if (type.HasValue)
            {
                module.ComponentType = type.Value;
            }
            // A box as wide as the anchors are apart, whichever way the module faces.
            Area(module.gameObject.AddComponent<Selectable>(), Vector3.one * 0.2f);
            // The needy builders pass false; everything else built through Module gets a
            // StatusLightParent with a light named StatusLight.
            if (statusLight)
            {
                module.StatusLightParent = Add<StatusLightParent>(module.gameObject, "StatusLightParent");
                module.StatusLightParent.StatusLight = Light(module.StatusLightParent.gameObject, "StatusLight");
            }
            return module;
        }

        /// <summary>
        /// A status light with Off, Pass and Strike children; Module uses it for status lights and
        /// ICPath for its hot lights. Inside this class the name Light in an expression calls this
        /// method, while Add&lt;Light&gt; still names the Unity type.
        /// </summary>
        private static StatusLight Light(GameObject parent, string name)
        {
            StatusLight light = Add<StatusLight>(parent, name);
            light.InactiveLight = Child(light.gameObject, "Off");
            light.PassLight = Child(light.gameObject, "Pass");
            light.StrikeLight = Child(light.gameObject, "Strike");
            return light;
        }

        /// <summary>
        /// The module's children as its Selectable grid, rowLength columns; null pads a slot. A child
        /// without a Selectable gets one.
        /// </summary>
        private static void Grid(Component module, int rowLength, params Component[] children)
        {
            // The module must already carry a Selectable, as Module gives it; otherwise selectable
            // is null here.
            Selectable selectable = module.GetComponent<Selectable>();
            selectable.ChildRowLength = rowLength;
            // A null entry stays null in Children, so the grid keeps an empty cell there.
            selectable.Children = children.Select(child => child == null ? null : child.GetComponent<Selectable>() ?? child.gameObject.AddComponent<Selectable>()).ToArray();
            // Init runs only after Children and ChildRowLength are set, so it sees the finished
            // grid.
            selectable.Init();
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i] != null)
                {
                    // Each part is placed by its index in the padded array, so null entries still
                    // take up their cells.
                    Slot(children[i], i, rowLength, children.Length);
                }
            }
        }

        /// <summary>
        /// Puts a part not placed yet on its cell of the module's face (the module's x and z, its
        /// top at +z) and gives it a pointer box the size of the cell.
        /// </summary>
        private static void Slot(Component part, int index, int rowLength, int count)
        {
            // Rounds up: three parts in rows of two need (3 + 1) / 2 = 2 rows.
            int rows = (count + rowLength - 1) / rowLength;
            // The face is 0.16 across in x and z, divided among the columns and rows.
            Vector3 cell = new Vector3(0.16f / rowLength, 0.02f, 0.16f / rows);
            // A part that already has a SelectableArea keeps its box; otherwise it gets one 90% of
            // the cell in x and z.
            if (part.GetComponentInChildren<SelectableArea>() == null)
            {
                Area(part.GetComponent<Selectable>(), new Vector3(cell.x * 0.9f, cell.y, cell.z * 0.9f));
            }
            // Only a part still at the origin counts as unplaced; a part put anywhere else keeps
            // its spot.
            if (part.transform.localPosition == Vector3.zero)
            {
                // For example, index 5 in a 3 x 3 grid (cells about 0.053) gives x = 0.053 * 2.5 -
                // 0.08, about 0.053, and z = 0.08 - 0.053 * 1.5, about 0, which is the middle
                // right cell.
                part.transform.localPosition = new Vector3(cell.x * (index % rowLength + 0.5f) - 0.08f, 0.01f, 0.08f - cell.z * (index / rowLength + 0.5f));
            }
        }

        private static T[] Buttons<T>(Component module, int count) where T : KeypadButton
        {
            T[] buttons = new T[count];
            for (int i = 0; i < count; i++)
            {
                // The buttons are named Button0, Button1 and so on, and their array order is the
                // order Grid lays them out in.
                buttons[i] = Button<T>(module.gameObject, "Button" + i);
            }
            return buttons;
        }

        private static T Button<T>(GameObject parent, string name) where T : KeypadButton
        {
            // Each button gets its own Selectable, a Text child and three LED children: Off,
            // Correct and Wrong.
            T button = Add<T>(parent, name);
            button.gameObject.AddComponent<Selectable>();
            button.Text = Add<TextMeshPro>(button.gameObject, "Text");
            button.LED_Off = Child(button.gameObject, "LED_Off");
            button.LED_Correct = Child(button.gameObject, "LED_Correct");
            button.LED_Wrong = Child(button.gameObject, "LED_Wrong");
            return button;
        }

        /// <summary>
        /// A wire with a model of each colour, whole and snipped; each colour's pair sits under its own
        /// object, which SetColor destroys for the colours not taken.
        /// </summary>
        internal static SnippableWire Wire(GameObject parent, string name)
        {
            SnippableWire wire = Add<SnippableWire>(parent, name);
            wire.gameObject.AddComponent<Selectable>();
            // Five colours. Each WireModel call returns that colour's whole model and writes its
            // snipped model through the out field.
            wire.WireBlack = WireModel(wire, "Black", out wire.WireSnippedBlack);
            wire.WireBlue = WireModel(wire, "Blue", out wire.WireSnippedBlue);
            wire.WireRed = WireModel(wire, "Red", out wire.WireSnippedRed);
            wire.WireWhite = WireModel(wire, "White", out wire.WireSnippedWhite);
            wire.WireYellow = WireModel(wire, "Yellow", out wire.WireSnippedYellow);
            return wire;
        }

        private static GameObject WireModel(SnippableWire wire, string colour, out GameObject snipped)
        {
            GameObject models = Child(wire.gameObject, colour);
            // The snipped model is created first and starts inactive; the whole model created
            // after it stays active.
            snipped = Add<Highlightable>(models, "Snipped").gameObject;
            snipped.SetActive(false);
            return Add<Highlightable>(models, "Whole").gameObject;
        }

        /// <summary>
        /// A display the module blanks by turning its renderer off.
        /// </summary>
        private static TextMeshPro Text(GameObject parent, string name)
        {
            TextMeshPro text = Add<TextMeshPro>(parent, name);
            // The renderer goes on the same object as the text.
            text.gameObject.AddComponent<MeshRenderer>();
            return text;
        }

        private static SevenSegDisplay Display(GameObject parent, int digits)
        {
            // The object is always named Display; the digit count is stored in NumDigits and the
            // digits' text sits in a Digits child.
            SevenSegDisplay display = Add<SevenSegDisplay>(parent, "Display");
            display.NumDigits = digits;
            display.Text = Add<TextMeshPro>(display.gameObject, "Digits");
            return display;
        }
    }
}
