/*
 * Runs each developer tool as one case of an xUnit theory. The tools dictionary maps a tool's name
 * to an action that builds the tool on fresh objects through Make, drives it with gamepad presses
 * or direct calls, and asserts its effect. For each case the theory resets the install, attaches a
 * new virtual pad and redirects console output and error into string writers. The actions read
 * that pad and output through the static fields, so they only work when called from the theory.
 * After the action and a further tenth of a second, the case fails if anything written to standard
 * error contains the word Exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Platform;
using Assets.Scripts.Test;
using Assets.Scripts.Tournaments;
using InControl;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Game;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The developer tools, each on the objects its code looks up: a few frames, the pad
    /// button or key it reacts to, and the one effect its code has; none of them logs an exception.
    /// (TestKeypad runs in ModuleTests and InteractiveManualTestBootstrap in InputTests;
    /// LargeTextureFinder, TextMeshLostReference and BatchTester have no code to run; RotateSmoothTest,
    /// Fps, TestStartGame, ScreenshotSaver and TestToyCube do nothing but drive the engine's stand-ins;
    /// FollowCamera, which no scene holds, runs here on a target of its own.)
    /// </summary>
    public class DevToolTests
    {
        /// <summary>
        /// Replaced by the theory at the start of every case; Press writes control values to it.
        /// </summary>
        private static InputDevice pad;
        /// <summary>
        /// Console output captured for the current case; actions search it for the lines a tool
        /// writes.
        /// </summary>
        private static StringWriter output;

        /// <summary>
        /// The tool on a new object, its inspector fields set before it wakes.
        /// </summary>
        private static T Make<T>(Action<T> set = null) where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            // The object is inactive while the component is added, so the tool's Awake and
            // OnEnable wait until set has filled its fields; reactivating it then wakes the tool
            // with those values.
            go.SetActive(false);
            T tool = go.AddComponent<T>();
            set?.Invoke(tool);
            go.SetActive(true);
            return tool;
        }

        /// <summary>
        /// Holds the control at full value for frames of 0.02 s each, then releases it and steps
        /// one more frame so the tool sees the release; for example, frames = 10 keeps it down for
        /// 0.2 s.
        /// </summary>
        private static void Press(InputControlType control, int frames = 1)
        {
            pad.SetControlValue(control, 1f);
            Run(frames * 0.02f);
            pad.SetControlValue(control, 0f);
            EngineLoop.Step(0.02f);
        }

        private static Color Colour(Component tool)
        {
            return tool.GetComponent<Renderer>().material.color;
        }

        private static LightConfiguration Config(string name)
        {
            // Empty arrays rather than null give a configuration with nothing to switch on or off;
            // the tests tell configurations apart only by Name.
            return new LightConfiguration { Name = name, Lights = new Light[0], LightMapTextures = new Texture2D[0], RendererInfoData = new RendererInfo[0], LightmapInactiveGameObjects = new GameObject[0], RealtimeInactiveGameObjects = new GameObject[0] };
        }

        /// <summary>
        /// Keyed by tool name; the keys also feed the theory's data, so adding an entry adds a test
        /// case.
        /// </summary>
        private static readonly Dictionary<string, Action> tools = new Dictionary<string, Action>
        {
            ["TextMeshProConverter"] = () =>
            {
                Font font = new Font { name = "Body", fontSize = 50 };
                TextMeshProFont sdf = ScriptableObject.CreateInstance<TextMeshProFont>(), alternative = ScriptableObject.CreateInstance<TextMeshProFont>();
                // The text carries a colour tag and a CRLF ending; the asserts below expect the
                // tag rewritten to TextMeshPro's short form and the CR dropped.
                TextMesh mesh = Make<TextMesh>(m => { m.font = font; m.characterSize = 0.1f; m.text = "Cut the <color=#FF0000>red</color> wire\r\n"; });
                Make<TextMeshProConverter>(c => c.ConversionParams = new[] { new TextMeshProConversionParam { OriginalFont = font, TMProFont = sdf, TMProAlternativeFont = alternative } });
                GameObject text = mesh.gameObject;
                // Action4 triggers the conversion, which replaces the TextMesh with a TextMeshPro
                // on the same object.
                Press(InputControlType.Action4);
                Assert.Null(text.GetComponent<TextMesh>());
                Assert.Equal("Cut the <#FF0000>red</color> wire\n", text.GetComponent<TextMeshPro>().text);
                // A font size of 50 with a character size of 0.1 is expected to give 50 × 0.1 = 5,
                // to three decimal places.
                Assert.Equal(5f, text.GetComponent<TextMeshPro>().fontSize, 3);
                Press(InputControlType.Action3);
                Press(InputControlType.Action3);
                Assert.Same(alternative, text.GetComponent<TextMeshPro>().font);
            },
            ["LightmapPreview"] = () =>
            {
                // The three configurations carry the facility room's normal, off and emergency
                // names; the assertions identify the active configuration only by these names.
                LightmapRoom room = Make<LightmapRoom>(r => r.LightingConfigs = new[] { Config(FacilityRoom.LIGHTS_NORMAL_NAME), Config(FacilityRoom.LIGHTS_OFF_NAME), Config(FacilityRoom.LIGHTS_EMERGENCY_NAME) });
                GameObject light = new GameObject("EmergencyLight");
                light.transform.parent = room.transform;
                LightmapPreview preview = Make<LightmapPreview>(p => p.EmergencyLight = light.AddComponent<Assets.Scripts.Props.EmergencyLight>());
                // The editor's context menu item, with no scene manager.
                preview.ToggleEmeergency();
                // One ToggleEmeergency call switches to the emergency configuration, and a second
                // call goes back to normal.
                Assert.Equal(FacilityRoom.LIGHTS_EMERGENCY_NAME, room.CurrentLightingConfig.Name);
                preview.ToggleEmeergency();
                Assert.Equal(FacilityRoom.LIGHTS_NORMAL_NAME, room.CurrentLightingConfig.Name);
                Press(InputControlType.RightBumper);
                Assert.Equal(FacilityRoom.LIGHTS_OFF_NAME, room.CurrentLightingConfig.Name);
                Press(InputControlType.LeftTrigger);
                Press(InputControlType.LeftBumper);
                Assert.Equal(FacilityRoom.LIGHTS_EMERGENCY_NAME, room.CurrentLightingConfig.Name);
            },
            ["LightmapTestManager"] = () =>
            {
                LightmapRoom prefab;
                // Built inside the Prefabs scope, the room serves as the template the manager
                // instantiates; the assertion then checks that the live room starts on its only
                // configuration, On.
                using (EngineLoop.Prefabs())
                {
                    prefab = new GameObject("Room").AddComponent<LightmapRoom>();
                    prefab.LightingConfigs = new[] { Config("On") };
                }
                Make<LightmapTestManager>(m => m.GameplayRoomPrefab = prefab);
                Assert.Equal("On", Object.FindObjectOfType<LightmapRoom>().CurrentLightingConfig.Name);
            },
            ["BakeScale"] = () =>
            {
                BoxCollider box = null;
                GameObject child = new GameObject("Lid");
                // Everything is in place before the tool wakes: the 2× scale, a one-vertex mesh, a
                // box collider and a child.
                BakeScale bake = Make<BakeScale>(b =>
                {
                    b.IncludeChildren = true;
                    b.transform.localScale = new Vector3(2f, 2f, 2f);
                    b.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(1f, 2f, 3f) } };
                    box = b.gameObject.AddComponent<BoxCollider>();
                    child.transform.parent = b.transform;
                });
                // Baking moves the 2× scale into the data: the transforms return to one, the
                // vertex (1,2,3) becomes (2,4,6), and the box's default unit size becomes 2.
                Assert.True(bake.transform.localScale == Vector3.one && child.transform.localScale == Vector3.one);
                Assert.True(bake.GetComponent<MeshFilter>().mesh.vertices[0] == new Vector3(2f, 4f, 6f));
                Assert.True(box.size == new Vector3(2f, 2f, 2f));
            },
            ["DetectLeaks"] = () =>
            {
                // A live object with the name the tool looks for, so the listing reports it both
                // as loaded and as a gameplay object.
                new GameObject("Gameplay-Bomb");
                DetectLeaks leaks = Make<DetectLeaks>(d => d.NameToLookFor = "Gameplay-Bomb");
                // The three presses together must produce the three log lines asserted below; the
                // assertions do not tie any one line to a particular button.
                Press(InputControlType.Action4);
                Press(InputControlType.Action3);
                Press(InputControlType.RightTrigger);
                Assert.Contains("Texture2D currently loaded in Resources:", output.ToString());
                Assert.Contains("Calling Resources.UnloadUnusedAssets()", output.ToString());
                Assert.Contains("Calling System.GC.Collect()", output.ToString());
                // The editor's context menu item.
                leaks.ListLoadedGameObjects();
                Assert.Contains("Object Gameplay-Bomb is loaded!", output.ToString());
                Assert.Contains("GAMEPLAY object Gameplay-Bomb is loaded.", output.ToString());
            },
            ["TestSceneBootstrap"] = () =>
            {
                Object.Instantiate(Host.InputPrefabs.InputManager());
                GlobalPrefabs globals;
                using (EngineLoop.Prefabs())
                {
                    globals = new GameObject("GlobalPrefabs").AddComponent<GlobalPrefabs>();
                }
                Make<TestSceneBootstrap>(b => { b.GlobalPrefabsPrefab = globals; b.MasterAudioPrefab = Host.AudioPrefabs.MasterAudio(); });
                Run(0.5f);
                // Instance must be set and differ from the prefab itself, which shows that the
                // bootstrap made a copy rather than using the template.
                Assert.True(GlobalPrefabs.Instance != null && GlobalPrefabs.Instance != globals);
                Assert.NotNull(Object.FindObjectOfType<DarkTonic.MasterAudio.MasterAudio>());
            },
            ["TestLogger"] = () =>
            {
                string folder = Directory.GetCurrentDirectory();
                // The config sets the root level to WARN and prefixes each message with "from the
                // file:", so the output shows that this file, and not a default, configured
                // log4net.
                File.WriteAllText(SavedFile("logConfig.xml"), "<log4net><appender name=\"Console\" type=\"Assets.Scripts.Logging.UnityDebugAppender, Assembly-CSharp\">" +
                    "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"from the file: %level %message\" /></layout></appender>" +
                    "<root><level value=\"WARN\" /><appender-ref ref=\"Console\" /></root></log4net>");
                // The working directory is switched only while the tool wakes; finally restores it
                // even if waking throws, so later cases keep their paths.
                Directory.SetCurrentDirectory(DataFolder);
                try
                {
                    Make<TestLogger>();
                }
                finally
                {
                    Directory.SetCurrentDirectory(folder);
                }
                log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TestLogger));
                // Info is below the file's WARN level and must be filtered out, while the warning
                // must arrive formatted by the file's pattern.
                logger.Info("below the file's level");
                logger.Warn("at the file's level");
                Assert.Contains("Warning: from the file: WARN at the file's level", output.ToString());
                Assert.DoesNotContain("below the file's level", output.ToString());
            },
            ["TestFpsObjects"] = () =>
            {
                // The full game host gets a second to start, so the platform's player controller
                // and its camera rig exist before the tool wakes.
                Host.GameHost.Start();
                Run(1f);
                TestFpsObjects objects = Make<TestFpsObjects>();
                Run(0.04f);
                Assert.Same(AbstractPlatformUtil.Instance.PlayerController.CameraRig.transform, objects.transform.parent);
            },
            ["AmbientLightTest"] = () =>
            {
                RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
                // The tool goes on the same object as the TextMeshPro whose text it sets.
                TextMeshPro text = Make<TextMeshPro>(t => t.gameObject.AddComponent<AmbientLightTest>());
                Press(InputControlType.Action4);
                // After Action4, holding RightBumper for ten frames (0.2 s) takes the red channel
                // from 0.5 to 0.55; the text must then show the light as a Color32.
                Press(InputControlType.RightBumper, 10);
                Assert.Equal(0.55f, RenderSettings.ambientLight.r, 3);
                Assert.Equal(((Color32)RenderSettings.ambientLight).ToString(), text.text);
            },
            ["SkySphereTester"] = () =>
            {
                GameObject sky = new GameObject("SkySphere"), lite = new GameObject("SkySphereLite");
                Make<SkySphereTester>(t => { t.SkySphere = sky; t.SkySphereLite = lite; });
                Press(InputControlType.RightBumper);
                Assert.True(!sky.activeSelf && lite.activeSelf);
                Press(InputControlType.LeftBumper);
                Assert.True(sky.activeSelf && !lite.activeSelf);
            },
            ["FollowCameraTest"] = () =>
            {
                GameObject cube = new GameObject("Cube");
                cube.AddComponent<MeshRenderer>();
                Transform eye = new GameObject("Eye").transform;
                // The eye is turned 90° about y, so its forward is +x, the axis the cube is
                // expected to end on.
                eye.rotation = Quaternion.Euler(0f, 90f, 0f);
                FollowCameraTest follow = Make<FollowCameraTest>(t => { t.Speed = 1f; t.Distance = 0.1f; t.Cube = cube; t.TransformToFollow = eye; });
                Run(0.5f);
                Assert.Equal(Color.red, Colour(cube.transform));
                Assert.True(Vector3.Distance(new Vector3(5f, 0f, 0f), cube.transform.position) < 0.001f);
                Assert.InRange(follow.transform.localPosition.x, -0.13f, 0.13f);
            },
            ["FollowCamera"] = () =>
            {
                Transform target = new GameObject("Target").transform;
                target.position = new Vector3(1f, 0f, 1f);
                // FollowDistance is set before the camera wakes; the target is given afterwards
                // through SetTransformToFollow instead of an inspector field.
                FollowCamera camera = Make<FollowCamera>(c => c.FollowDistance = 2f);
                camera.SetTransformToFollow(target);
                Run(1f);
                // The camera, put in front of the target, turns to face it.
                Assert.True(Vector3.Angle(camera.transform.forward, target.position - camera.transform.position) < 1f);
            },
            ["TextSizeTestPage"] = () =>
            {
                StartInSetupRoom();
                GameObject page = new GameObject("TextSizeTestPage");
                // The page stays inactive while reflection fills every public TextMeshPro and
                // Selectable field with a child of that name carrying an InteractiveObject, so the
                // page wakes with all its references set.
                page.SetActive(false);
                TextSizeTestPage test = page.AddComponent<TextSizeTestPage>();
                test.BombBinder = Object.FindObjectOfType<BombBinder>();
                foreach (FieldInfo field in typeof(TextSizeTestPage).GetFields().Where(f => f.FieldType == typeof(TextMeshPro) || f.FieldType == typeof(Selectable)))
                {
                    GameObject child = new GameObject(field.Name);
                    child.transform.parent = page.transform;
                    field.SetValue(test, child.AddComponent(field.FieldType));
                    child.AddComponent<InteractiveObject>();
                }
                page.SetActive(true);
                float size = test.LabelText.fontSize, distance = test.BombBinder.GetComponent<FloatingHoldable>().FocusDistance;
                // Each button is held for 0.1 s between OnInteract and OnInteractEnded, as a press
                // would be; the two presses must raise the label's font size and the binder's
                // focus distance.
                foreach (InteractiveObject button in new[] { test.IncreaseLabel, test.IncreaseHold }.Select(s => s.GetComponent<InteractiveObject>()))
                {
                    button.OnInteract(button);
                    Run(0.1f);
                    button.OnInteractEnded(button);
                }
                Assert.True(test.LabelText.fontSize > size);
                Assert.True(test.BombBinder.GetComponent<FloatingHoldable>().FocusDistance > distance);
                Assert.Equal("Label size: " + test.LabelText.fontSize, test.LabelTextDisplay.text);
                Assert.StartsWith("Actual Hold Distance: ", test.ActualHoldDistanceDisplay.text);
            },
            ["TournamentTester"] = () =>
            {
                Object.Instantiate(Host.MenuPrefabs.TournamentWhiteboard());
                TournamentTester tester = Make<TournamentTester>(t => t.TournamentSettings = new TournamentSettings { Name = "Cup", Teams = new[] { "Red", "Blue" }, MissionIDs = new[] { "firsttime" }, TieBreakerMissionID = "firsttime" });
                Run(0.1f);
                Assert.True(TournamentManager.Instance.Initialized);
                // The editor's context menu items.
                tester.SetTournament();
                tester.StartTournament();
                tester.FakeTurnDefuse();
                Assert.Equal("Cup", TournamentManager.Instance.CurrentTournament.Name);
                Assert.Equal(Tournament.TournamentStateEnum.InProgress, TournamentManager.Instance.CurrentTournament.State);
            },
            ["TestRecenterPose"] = () =>
            {
                GameObject stuff = new GameObject("Stuff");
                Make<TestRecenterPose>(t => { t.StuffToMove = stuff; stuff.transform.parent = t.transform; });
                // Mouse button 0 held over two frames is the tap that the tool reports as "Tap!".
                EngineLoop.SetMouseButton(0, true);
                Run(0.04f);
                Assert.Contains("Tap!", output.ToString());
            },
            ["InputBufferTester"] = () =>
            {
                // The scene's virtual buttons (testButton1, 2) are input settings outside src; the
                // pad's Action1 stands in for them, and the editor's "Start Test" starts a run.
                InputBufferTester.useInControl = true;
                InputBufferTester tester = Make<InputBufferTester>(t => t.gameObject.AddComponent<MeshRenderer>());
                // StartTest is private, so it is found and invoked by reflection; the renderer
                // turns green while the test runs and grey once it is complete.
                typeof(InputBufferTester).GetMethod("StartTest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tester, null);
                Assert.Equal(Color.green, Colour(tester));
                Run(0.04f);
                Press(InputControlType.Action1);
                Run(0.3f);
                // useInControl is static, so it is switched back before the assertions; a failing
                // assertion then cannot leave it on for other cases.
                InputBufferTester.useInControl = false;
                Assert.Contains(": 110\n", output.ToString());
                Assert.Contains(": 001\n", output.ToString());
                Assert.Contains("Test complete", output.ToString());
                Assert.Equal(Color.grey, Colour(tester));
            },
            ["TouchpadTester"] = () =>
            {
                TouchpadTester tester = Make<TouchpadTester>(t => t.gameObject.AddComponent<MeshRenderer>());
                // Each input change is followed by a single frame before its colour is checked.
                EngineLoop.SetMouseButton(1, true);
                EngineLoop.Step(0.02f);
                Assert.Equal(Color.red, Colour(tester));
                EngineLoop.SetMouseButton(1, false);
                tester.InputType = TouchpadTester.InputTypeEnum.Escape;
                EngineLoop.Step(0.02f);
                Assert.Equal(Color.green, Colour(tester));
            },
        };

        public static TheoryData<string> Tools
        {
            // Built from the dictionary's keys, so each tool name becomes one case.
            get { return new TheoryData<string>(tools.Keys); }
        }

        [Theory]
        [MemberData(nameof(Tools))]
        public void TheDeveloperToolRunsAsFarAsItsCodeGoes(string tool)
        {
            // Each case starts from a fresh install and a newly attached pad, which Press drives
            // through the static field.
            NewInstall();
            pad = new InputDevice("Gamepad");
            InputManager.AttachDevice(pad);
            // Output goes to the writer the actions read, and errors go to a separate writer for
            // the final check; finally restores the original writers even when an action throws.
            TextWriter stdout = Console.Out, stderr = Console.Error;
            StringWriter errors = new StringWriter();
            output = new StringWriter();
            Console.SetOut(output);
            Console.SetError(errors);
            try
            {
                tools[tool]();
                // A further tenth of a second lets work the tool defers run and write its errors
                // before the check.
                Run(0.1f);
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
            // The whole error text is the failure message, so a failing case shows what was
            // logged.
            Assert.False(errors.ToString().Contains("Exception"), errors.ToString());
        }
    }
}
