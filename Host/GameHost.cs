using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Platform;
using InControl;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Registers the scenes and the prefabs the game loads, and turns typed words into input.
    /// Tests drive the game through the same calls with a fixed frame time.
    /// </summary>
    public static class GameHost
    {
        private static readonly Dictionary<string, InputControlType> padWords = new Dictionary<string, InputControlType>
        {
            { "up", InputControlType.DPadUp }, { "down", InputControlType.DPadDown },
            { "left", InputControlType.DPadLeft }, { "right", InputControlType.DPadRight },
            { "a", InputControlType.Action1 }, { "b", InputControlType.Action2 },
            { "x", InputControlType.Action3 }, { "y", InputControlType.Action4 },
            { "lb", InputControlType.LeftBumper }, { "rb", InputControlType.RightBumper },
            { "lt", InputControlType.LeftTrigger }, { "rt", InputControlType.RightTrigger },
            { "start", InputControlType.Start }, { "back", InputControlType.Back },
        };

        /// <summary>
        /// Stick pushes: held for StickFrames frames, as a thumb pushes a stick and lets it spring
        /// back.
        /// </summary>
        private static readonly Dictionary<string, InputControlType> stickWords = new Dictionary<string, InputControlType>
        {
            { "rsleft", InputControlType.RightStickLeft }, { "rsright", InputControlType.RightStickRight },
            { "rsup", InputControlType.RightStickUp }, { "rsdown", InputControlType.RightStickDown },
        };

        private const int StickFrames = 15;

        /// <summary>
        /// The frames left of a control held by "hold": it stays down until "release".
        /// </summary>
        private const int UntilReleased = int.MaxValue;

        private static readonly Dictionary<string, KeyCode> keyWords = new Dictionary<string, KeyCode>
        {
            { "esc", KeyCode.Escape }, { "enter", KeyCode.Return }, { "space", KeyCode.Space },
            { "backspace", KeyCode.Backspace },
            // The keys of the interactive manual on the second screen.
            { "uparrow", KeyCode.UpArrow }, { "downarrow", KeyCode.DownArrow },
            { "leftarrow", KeyCode.LeftArrow }, { "rightarrow", KeyCode.RightArrow },
            { "t", KeyCode.T }, { "f1", KeyCode.F1 }, { "minus", KeyCode.Minus }, { "equals", KeyCode.Equals },
        };

        private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        private static readonly Dictionary<InputControlType, int> held = new Dictionary<InputControlType, int>();
        private static bool hooked;
        private static Selectable changesRoot;
        private static readonly Dictionary<TextMeshPro, string> shownTexts = new Dictionary<TextMeshPro, string>();
        private static Component page;
        private static string pageTexts;
        private static float pageSince;
        private static bool pageShown;
        private static string manualShown;
        private static BombComponent signalsModule;
        private static bool lightOn;
        private static float lightSince;

        /// <summary>
        /// The one gamepad the player holds.
        /// </summary>
        public static InputDevice Pad { get; private set; }

        /// <summary>
        /// The name of the scene last loaded.
        /// </summary>
        public static string SceneName { get; internal set; }

        public static void Start()
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnReset += prefabs.Clear;
                EngineLoop.AfterUpdate += Release;
            }
            EngineLoop.Reset();
            held.Clear();
            shownTexts.Clear();
            changesRoot = null;
            page = null;
            manualShown = null;
            signalsModule = null;
            SceneName = null;
            Scenes.Register();
            InputPrefabs.RegisterResources();
            BombPrefabs.RegisterResources();
            Pad = new InputDevice("Gamepad");
            InputManager.AttachDevice(Pad);
            Application.LoadLevel("loadingScene");
        }

        /// <summary>
        /// Whether a pad control is held down by "hold".
        /// </summary>
        public static bool Holding
        {
            get { return held.Values.Contains(UntilReleased); }
        }

        /// <summary>
        /// A pad control, key or "click" (the left mouse button), down for the next frame and
        /// released after it; "hold" and "release" before a pad control keep it down until
        /// released; "point" and a name put the pointer over the object of that name or label.
        /// False for a word that is none of them.
        /// </summary>
        public static bool Press(string word)
        {
            word = word.Trim().ToLowerInvariant();
            InputControlType control;
            KeyCode key;
            if (word.StartsWith("point "))
            {
                return Point(word.Substring(6).Trim());
            }
            if (word.StartsWith("hold ") && padWords.TryGetValue(word.Substring(5).Trim(), out control))
            {
                Pad.SetControlValue(control, 1f);
                held[control] = UntilReleased;
                return true;
            }
            if (word.StartsWith("release ") && padWords.TryGetValue(word.Substring(8).Trim(), out control))
            {
                Pad.SetControlValue(control, 0f);
                held.Remove(control);
                return true;
            }
            if (padWords.TryGetValue(word, out control) || stickWords.TryGetValue(word, out control))
            {
                Pad.SetControlValue(control, 1f);
                held[control] = stickWords.ContainsKey(word) ? StickFrames : 1;
                return true;
            }
            if (word == "click")
            {
                EngineLoop.SetMouseButton(0, true);
                EngineLoop.SetMouseButton(0, false);
                return true;
            }
            if (keyWords.TryGetValue(word, out key) || TryKey(word, out key))
            {
                // A key pressed and released between two frames counts as down for one frame.
                EngineLoop.SetKey(key, true);
                EngineLoop.SetKey(key, false);
                return true;
            }
            return false;
        }

        private static bool TryKey(string word, out KeyCode key)
        {
            key = default(KeyCode);
            if (word.Length == 1 && char.IsDigit(word[0]))
            {
                key = KeyCode.Alpha0 + (word[0] - '0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// The pointer on the screen where the player's camera shows the middle of the named
        /// object's pointer box: among the shown selectables, one of those the pointer can reach
        /// now (the current parent's children) before the others.
        /// </summary>
        private static bool Point(string name)
        {
            Selectable parent = KTInputManager.Instance == null ? null : KTInputManager.Instance.SelectableManager.GetCurrentParent();
            Selectable target = Object.FindObjectsOfType<Selectable>()
                .Where(s => s.gameObject.activeInHierarchy && Named(s, name))
                .OrderBy(s => s.Parent == parent ? 0 : 1).FirstOrDefault();
            Camera camera = AbstractPlatformUtil.Instance.PlayerController == null ? null : AbstractPlatformUtil.Instance.PlayerController.GetMainCamera();
            if (target == null || camera == null)
            {
                return false;
            }
            BoxCollider box = target.SelectableArea == null ? null : target.SelectableArea.GetComponent<BoxCollider>();
            Vector3 point = box == null ? target.transform.position : box.transform.TransformPoint(box.center);
            // The camera's projection undone: its ray through this screen point passes the point.
            Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (point - camera.transform.position);
            float tan = (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            EngineLoop.MousePosition = new Vector3((local.x / local.z / tan / aspect + 1f) / 2f * Screen.width, (local.y / local.z / tan + 1f) / 2f * Screen.height, 0f);
            return true;
        }

        private static bool Named(Selectable selectable, string name)
        {
            TextMeshPro label = selectable.GetComponentInChildren<TextMeshPro>();
            return selectable.name.Replace("(Clone)", string.Empty).ToLowerInvariant() == name
                || (label != null && label.text.ToLowerInvariant() == name);
        }

        private static void Release()
        {
            foreach (InputControlType control in held.Keys.ToList())
            {
                if (held[control] != UntilReleased && --held[control] <= 0)
                {
                    Pad.SetControlValue(control, 0f);
                    held.Remove(control);
                }
            }
        }

        /// <summary>
        /// What the player sees: the selected object and the text on it; with nothing selected, the
        /// texts shown in the scene.
        /// </summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("[{0}]", SceneName);
            Selectable selected = CurrentSelectable();
            if (selected != null)
            {
                text.Append(" selected: ");
                AppendSelectable(text, selected);
                // Instructions shown beside the selection (the controls tutorial's lines).
                foreach (TextMesh shown in Object.FindObjectsOfType<TextMesh>().Where(t => t.gameObject.activeInHierarchy && t.color.a > 0.5f && t.text.Length > 0))
                {
                    text.AppendFormat(" || {0}", shown.text);
                }
            }
            else
            {
                foreach (TextMeshPro shown in Object.FindObjectsOfType<TextMeshPro>().Where(t => t.gameObject.activeInHierarchy))
                {
                    AppendText(text, shown.text);
                }
            }
            Selectable pointed = Pointed();
            if (pointed != null && pointed != selected)
            {
                text.Append("  pointer: ");
                AppendSelectable(text, pointed);
            }
            return text.ToString();
        }

        /// <summary>
        /// A selectable's name, what the rules read on it (a wire's colour, the big button's and,
        /// while it is held, its strip's; a Simon button's colour; the maze's light, goal and
        /// circles by column and row from the top left; the needy knob's direction and, while it
        /// is active, its lit LEDs in their order) and its texts.
        /// </summary>
        private static void AppendSelectable(StringBuilder text, Selectable selectable)
        {
            text.Append(selectable.name);
            SnippableWire wire = selectable.GetComponent<SnippableWire>();
            if (wire != null)
            {
                text.AppendFormat(" ({0}{1})", wire.GetColor(), wire.Snipped ? ", cut" : string.Empty);
            }
            WireSequenceWire sequenceWire = selectable.GetComponent<WireSequenceWire>();
            if (sequenceWire != null)
            {
                text.AppendFormat(" ({0}{1})", sequenceWire.GetColor(), sequenceWire.Snipped ? ", cut" : string.Empty);
            }
            ButtonComponent button = selectable.GetComponentInParent<ButtonComponent>();
            if (button != null)
            {
                text.AppendFormat(" ({0}{1})", button.ButtonColor.ToString().ToLowerInvariant(), button.IsHolding ? ", strip " + button.IndicatorColor.ToString().ToLowerInvariant() : string.Empty);
            }
            SimonButton simonButton = selectable.GetComponent<SimonButton>();
            if (simonButton != null)
            {
                text.AppendFormat(" ({0})", SimonColor(simonButton));
            }
            InvisibleWallsComponent maze = selectable.GetComponentInParent<InvisibleWallsComponent>();
            if (maze != null && maze.IsActive && !maze.IsSolved)
            {
                text.AppendFormat(" (light {0}, goal {1}, circles {2} and {3})", Cells(maze, cell => cell.PlayerIndicator), Cells(maze, cell => cell.Goal),
                    Cells(maze, cell => cell.Identifier1), Cells(maze, cell => cell.Identifier2));
            }
            PointingKnob knob = selectable.GetComponent<PointingKnob>();
            NeedyKnobComponent needyKnob = selectable.GetComponentInParent<NeedyKnobComponent>();
            if (knob != null && needyKnob != null)
            {
                text.AppendFormat(" (points {0}{1})", knob.CurrentRotation.ToString().ToLowerInvariant(),
                    needyKnob.LEDConfiguration == null ? string.Empty : ", LEDs " + string.Concat(needyKnob.LEDConfiguration.Select(lit => lit ? 'X' : '.')));
            }
            AppendTexts(text, selectable.gameObject);
        }

        /// <summary>
        /// The maze's cells, as column,row from the top left, where the given marker is shown.
        /// </summary>
        private static string Cells(InvisibleWallsComponent maze, Func<InvisibleMazeCell, GameObject> marker)
        {
            return string.Join(" and ", maze.Cells.SelectMany((column, x) => column.Select((cell, y) => new { shown = marker(cell), x, y }))
                .Where(at => at.shown != null && at.shown.activeSelf).Select(at => string.Format("{0},{1}", at.x + 1, at.y + 1)));
        }

        /// <summary>
        /// A Simon button's colour: the module's own colour for the button's index.
        /// </summary>
        private static string SimonColor(SimonButton button)
        {
            Color color = ((Color[])typeof(SimonComponent).GetField("colors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button.GetComponentInParent<SimonComponent>()))[button.ButtonIndex];
            return typeof(Color).GetProperties(BindingFlags.Static | BindingFlags.Public).First(named => named.GetValue(null).Equals(color)).Name;
        }

        /// <summary>
        /// What the selected module (or the module of the selected button) shows as it happens,
        /// looked at each frame: Simon's flashes by colour, and the Morse light going on or off
        /// with how long it was off or on before. What was shown before the module was selected
        /// is taken in without listing.
        /// </summary>
        public static string Signals()
        {
            Selectable selected = CurrentSelectable();
            BombComponent module = selected == null ? null : selected.GetComponentInParent<BombComponent>();
            bool newModule = module != signalsModule;
            signalsModule = module;
            StringBuilder text = new StringBuilder();
            SimonComponent simon = module as SimonComponent;
            if (simon != null)
            {
                foreach (SimonButton button in simon.buttons)
                {
                    Animator animator = button.GetComponent<Animator>();
                    if (animator.GetBool("Flash"))
                    {
                        // The trigger taken, as the flash animation takes it.
                        animator.ResetTrigger("Flash");
                        text.Append(newModule ? string.Empty : " | flash " + SimonColor(button));
                    }
                }
            }
            MorseCodeComponent morse = module as MorseCodeComponent;
            if (morse != null && (newModule || morse.LEDLit.activeSelf != lightOn))
            {
                if (!newModule)
                {
                    text.AppendFormat(" | light {0}{1}", morse.LEDLit.activeSelf ? "on" : "off",
                        lightSince < 0f ? string.Empty : string.Format(" ({0} {1:0.00} s)", lightOn ? "on" : "off", Time.time - lightSince));
                }
                lightSince = newModule ? -1f : Time.time;
                lightOn = morse.LEDLit.activeSelf;
            }
            return text.ToString();
        }

        /// <summary>
        /// With the mouse in control, the selectable under the pointer, as the mouse controls'
        /// ray finds it.
        /// </summary>
        private static Selectable Pointed()
        {
            if (KTInputManager.Instance == null || KTInputManager.Instance.CurrentControlType != Assets.Scripts.Input.ControlType.Mouse)
            {
                return null;
            }
            RaycastHit hit;
            Ray ray = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().ScreenPointToRay(EngineLoop.MousePosition);
            SelectableArea area = Physics.Raycast(ray, out hit, 1000f, 1 << 11) ? hit.collider.GetComponent<SelectableArea>() : null;
            return area == null ? null : area.Selectable;
        }

        /// <summary>
        /// Texts that changed since the last call on what the player works with (under the input
        /// manager's root, outside the selection): digits typed in, the bomb's timer. A new root
        /// is taken in without listing it.
        /// </summary>
        public static string Changes()
        {
            StringBuilder text = new StringBuilder();
            Selectable root = KTInputManager.Instance == null ? null : KTInputManager.Instance.RootSelectable;
            Selectable selected = CurrentSelectable();
            bool newRoot = root != changesRoot;
            changesRoot = root;
            if (newRoot)
            {
                shownTexts.Clear();
            }
            if (root == null)
            {
                return string.Empty;
            }
            // The root's children kept elsewhere (the round's bomb) with it.
            IEnumerable<Selectable> parts = new[] { root }.Concat((root.Children ?? new Selectable[0]).Where(child => child != null && !Under(child.transform, root.transform)));
            foreach (TextMeshPro shown in parts.SelectMany(part => part.GetComponentsInChildren<TextMeshPro>()))
            {
                string before;
                if (!shownTexts.TryGetValue(shown, out before) || before != shown.text)
                {
                    shownTexts[shown] = shown.text;
                    if (!newRoot && (selected == null || !Under(shown.transform, selected.transform)))
                    {
                        AppendText(text, shown.text);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The texts of the page or screen the selection has come onto (the menu screen, dossier or
        /// binder page, result page or whiteboard it is on), once they have stayed the same for
        /// half a second, as a typed page has finished typing; empty before that and until the
        /// selection comes onto another page.
        /// </summary>
        public static string Page()
        {
            Component shown = null;
            for (Transform at = CurrentSelectable() == null ? null : CurrentSelectable().transform; at != null && shown == null; at = at.parent)
            {
                shown = at.GetComponents<MonoBehaviour>().FirstOrDefault(part => part is MenuScreen || part is MenuPage || part is DetailPage
                    || part is ResultPage || part is MissionTableOfContentsPage || part is LeaderboardPage || part is TournamentWhiteboard);
            }
            if (shown == null)
            {
                return string.Empty;
            }
            StringBuilder text = new StringBuilder();
            foreach (TextMeshPro label in shown.GetComponentsInChildren<TextMeshPro>())
            {
                AppendText(text, label.text);
            }
            if (shown != page || (!pageShown && text.ToString() != pageTexts))
            {
                pageShown = pageShown && shown == page;
                page = shown;
                pageTexts = text.ToString();
                pageSince = Time.time;
            }
            else if (!pageShown && Time.time - pageSince >= 0.5f)
            {
                pageShown = true;
                return pageTexts;
            }
            return string.Empty;
        }

        /// <summary>
        /// What the second screen's manual shows, when it has changed: the grid with its selected
        /// page's name, or the open page or pages.
        /// </summary>
        public static string Manual()
        {
            InteractiveManual manual = SecondScreenManager.Instance == null ? null : SecondScreenManager.Instance.SecondScreenInteractiveManual.InteractiveManual;
            string shown = string.Empty;
            if (manual != null && manual.gameObject.activeInHierarchy)
            {
                InteractiveManualLargePageView pages = manual.LargePageView;
                shown = manual.CurrentView == InteractiveManual.ViewEnum.GridView ? "manual grid: " + manual.GridView.PageNameLabel.text
                    : "manual page: " + string.Join(" | ", new Renderer[] { pages.PageSingle, pages.PageLeft, pages.PageRight }
                        .Where(side => side.gameObject.activeInHierarchy && side.enabled && side.sharedMaterial != null).Select(side => side.sharedMaterial.name));
            }
            if (shown == manualShown)
            {
                return string.Empty;
            }
            manualShown = shown;
            return shown;
        }

        private static bool Under(Transform child, Transform ancestor)
        {
            for (Transform at = child; at != null; at = at.parent)
            {
                if (at == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        public static Selectable CurrentSelectable()
        {
            return KTInputManager.Instance == null ? null : KTInputManager.Instance.GetCurrentSelectable();
        }

        private static void AppendTexts(StringBuilder text, GameObject root)
        {
            foreach (TextMeshPro shown in root.GetComponentsInChildren<TextMeshPro>())
            {
                AppendText(text, shown.text);
            }
            foreach (TextMesh shown in root.GetComponentsInChildren<TextMesh>())
            {
                AppendText(text, shown.text);
            }
        }

        private static void AppendText(StringBuilder text, string shown)
        {
            if (!string.IsNullOrEmpty(shown))
            {
                // Plain: the rich-text tags dropped.
                text.AppendFormat(" | {0}", System.Text.RegularExpressions.Regex.Replace(shown, "<[^>]*>", string.Empty).Replace("\n", " "));
            }
        }

        /// <summary>
        /// The prefab made once per engine reset under its key; build runs as a prefab asset.
        /// </summary>
        internal static T Prefab<T>(string key, Func<T> build) where T : Object
        {
            Object prefab;
            if (!prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                using (EngineLoop.Prefabs())
                {
                    prefab = build();
                }
                BlankMaterials(prefab);
                prefabs[key] = prefab;
            }
            return (T)prefab;
        }

        /// <summary>
        /// The art is missing: each renderer without a material gets a blank one, as an imported
        /// model would have its default material.
        /// </summary>
        private static void BlankMaterials(Object prefab)
        {
            GameObject root = prefab is Component ? ((Component)prefab).gameObject : prefab as GameObject;
            if (root == null)
            {
                return;
            }
            foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
            {
                if (renderer.sharedMaterial == null)
                {
                    renderer.sharedMaterial = new Material(Shader.Find("Standard"));
                }
            }
        }

        /// <summary>
        /// A new object under parent (or a root without one) carrying T.
        /// </summary>
        internal static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        internal static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // At the parent's origin, wherever the parent has been put already.
                go.transform.parent = parent.transform;
                go.transform.localPosition = Vector3.zero;
            }
            return go;
        }

        /// <summary>
        /// The collider through which pointers hit the selectable: a box of the given size (a unit
        /// cube without one) on the selectable layer.
        /// </summary>
        internal static void Area(Selectable selectable, Vector3? size = null)
        {
            SelectableArea area = Add<SelectableArea>(selectable.gameObject, "SelectableArea");
            area.Selectable = selectable;
            area.gameObject.layer = 11;
            area.gameObject.AddComponent<BoxCollider>().size = size ?? Vector3.one;
        }

        /// <summary>
        /// A thing the player picks up: its selectable with a pointer box of the given size, a body
        /// and the holdable.
        /// </summary>
        internal static FloatingHoldable Holdable(GameObject go, Vector3 size)
        {
            Area(go.AddComponent<Selectable>(), size);
            go.AddComponent<Rigidbody>();
            return go.AddComponent<FloatingHoldable>();
        }
    }
}
