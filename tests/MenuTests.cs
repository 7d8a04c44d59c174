using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.DemoRecorder;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 8's jobs that run on objects built in code: the demo recorder records a named object's
    /// motion into a demo project and plays it back, and refuses to record over recorded data; the
    /// dossier's graphics and demo pages change and save the settings they show.
    /// </summary>
    [Collection("Game")]
    public class MenuTests : IDisposable
    {
        private readonly DemoProject project;
        private readonly GameObject emptyPrefab;

        public MenuTests()
        {
            Game.NewInstall();
            PlayerSettingsManager.Instance.Initialize();
            // The platform's player controller comes from the Host's prefabs; one built here keeps
            // the demo manager's platform start from loading them.
            AbstractPlatformUtil.Instance.PlayerController = new GameObject("PlayerController").AddComponent<PlayerController>();
            using (EngineLoop.Prefabs())
            {
                emptyPrefab = new GameObject("Empty");
                GameObject demoCamera = new GameObject("DemoCamera");
                demoCamera.AddComponent<Camera>();
                EngineLoop.RegisterResource("All/Prefabs/DemoCamera", () => demoCamera);
            }

            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "demomission";
            project = ScriptableObject.CreateInstance<DemoProject>();
            project.Mission = mission;
            project.Seed = 7;
            project.Targets = new[] { new DemoProject.Target { DataType = DemoRecorderData.DataTypeEnum.HMD, ObjectName = "Head" } };
        }

        public void Dispose()
        {
            // The demo manager sets the mission to load for the next round; the next test starts
            // without one.
            GameplayState.MissionToLoad = null;
            GameplayState.BombSeedToUse = -1;
            Game.Restart();
        }

        private DemoRecorderManager StartManager(DemoRecorderManager.DemoStateEnum state)
        {
            GameObject managerObject = new GameObject("DemoRecorderManager");
            managerObject.SetActive(false);
            DemoRecorderManager manager = managerObject.AddComponent<DemoRecorderManager>();
            manager.SceneManagerPrefab = emptyPrefab;
            manager.SecondScreenManagerPrefab = emptyPrefab;
            manager.LoadingOverlayPrefab = emptyPrefab;
            manager.DemoProject = project;
            manager.InitialState = state;
            managerObject.SetActive(true);
            return manager;
        }

        [Fact]
        public void RecordsANamedObjectsMotionAndPlaysItBack()
        {
            GameObject head = new GameObject("Head");
            DemoRecorderManager recorderManager = StartManager(DemoRecorderManager.DemoStateEnum.Recording);
            Assert.Equal("demomission", GameplayState.MissionToLoad);
            Assert.Equal(7, GameplayState.BombSeedToUse);

            for (int i = 1; i <= 10; i++)
            {
                head.transform.position = new Vector3(i, 0, 0);
                head.transform.rotation = Quaternion.Euler(0, 9 * i, 0);
                EngineLoop.Step(0.02f);
            }
            DemoRecorder recorder = head.GetComponent<DemoRecorder>();
            Assert.NotNull(recorder);
            recorder.Stop();
            List<TransformTick> ticks = recorder.Data.Ticks;
            Assert.True(ticks.Count >= 9, "one tick per fixed step");
            for (int t = 1; t < ticks.Count; t++)
            {
                Assert.Equal(ticks[t - 1].Position.x + 1, ticks[t].Position.x, 3);
            }
            Vector3 last = ticks[ticks.Count - 1].Position;
            Assert.Equal(new Vector3(10, 0, 0), last);

            // The project keeps the recorded track, as the demo editor stores it; playback goes
            // outside VR onto the fixed camera.
            project.Data = new[] { recorder.Data };
            UnityEngine.Object.Destroy(recorderManager.gameObject);
            UnityEngine.Object.Destroy(head);
            GameObject fixedCam = new GameObject("FixedCam");
            EngineLoop.Step(0.02f);

            StartManager(DemoRecorderManager.DemoStateEnum.Playback);
            List<float> seen = new List<float>();
            for (int i = 0; i < ticks.Count + 5; i++)
            {
                EngineLoop.Step(0.02f);
                seen.Add(fixedCam.transform.position.x);
            }

            Assert.Equal("DemoCamera", fixedCam.GetComponentInChildren<Camera>().name);
            Assert.Equal(DemoPlaybackController.PlaybackStateEnum.Playing, fixedCam.GetComponent<DemoPlaybackController>().State);
            Assert.Contains(ticks[ticks.Count / 2].Position.x, seen);
            Assert.Equal(last, fixedCam.transform.position);
            Assert.True(Quaternion.Angle(ticks[ticks.Count - 1].Rotation, fixedCam.transform.rotation) < 0.01f);
            for (int i = 1; i < seen.Count; i++)
            {
                Assert.True(seen[i] >= seen[i - 1], "playback runs forward");
            }
        }

        [Fact]
        public void RefusesToRecordIntoAProjectThatHoldsData()
        {
            DemoRecorderData recorded = ScriptableObject.CreateInstance<DemoRecorderData>();
            recorded.Ticks.Add(new TransformTick { Position = Vector3.one, Rotation = Quaternion.identity });
            project.Data = new[] { recorded };
            GameObject head = new GameObject("Head");
            DemoRecorderManager manager = StartManager(DemoRecorderManager.DemoStateEnum.None);
            EngineLoop.Step(0.02f);

            Assert.ThrowsAny<Exception>(() => manager.EnterState(DemoRecorderManager.DemoStateEnum.Recording));
            Assert.Same(recorded, project.Data[0]);
            Assert.Single(recorded.Ticks);
            Assert.Null(head.GetComponent<DemoRecorder>());
        }

        /// <summary>
        /// A dossier page as MainMenu sets it up, on a menu whose own Awake does not run: the entry
        /// prefabs, the entry anchor and the title, with an input manager for the page's layout.
        /// </summary>
        private static T BuildPage<T>() where T : MenuPage
        {
            GameObject entryPrefab;
            GameObject plusMinusPrefab;
            GameObject selectableManagerPrefab;
            using (EngineLoop.Prefabs())
            {
                entryPrefab = new GameObject("MenuEntry");
                entryPrefab.AddComponent<MenuEntry>().EntryText = AddChild<TextMeshPro>(entryPrefab, "Text");
                plusMinusPrefab = new GameObject("MenuEntryPlusMinus");
                MenuEntryPlusMinus plusMinus = plusMinusPrefab.AddComponent<MenuEntryPlusMinus>();
                plusMinus.MinusEntry = AddChild<MenuEntry>(plusMinusPrefab, "Minus");
                plusMinus.PlusEntry = AddChild<MenuEntry>(plusMinusPrefab, "Plus");
                plusMinus.LabelValue = AddChild<TextMeshPro>(plusMinusPrefab, "Label");
                plusMinus.TextValue = AddChild<TextMeshPro>(plusMinusPrefab, "Value");
                selectableManagerPrefab = new GameObject("SelectableManager");
                selectableManagerPrefab.AddComponent<SelectableManager>();
            }
            GameObject inputObject = new GameObject("KTInputManager");
            inputObject.SetActive(false);
            inputObject.AddComponent<KTInputManager>().SelectableManagerPrefab = selectableManagerPrefab;
            inputObject.SetActive(true);

            GameObject menuObject = new GameObject("Dossier");
            menuObject.SetActive(false);
            MainMenu menu = menuObject.AddComponent<MainMenu>();
            menu.MenuEntryPrefab = entryPrefab;
            menu.MenuEntryPlusMinusPrefab = plusMinusPrefab;
            menu.EntryAnchor = new GameObject("EntryAnchor").transform;
            GameObject title = new GameObject("Title");
            title.AddComponent<TextMeshPro>();
            menu.TitleText = title.AddComponent<TypewrittenText>();

            GameObject pageObject = new GameObject(typeof(T).Name);
            pageObject.SetActive(false);
            T page = pageObject.AddComponent<T>();
            page.Parent = menu;
            pageObject.SetActive(true);
            page.Initialize();
            return page;
        }

        private static T AddChild<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child.AddComponent<T>();
        }

        private static MenuEntry Entry(MenuPage page, string name)
        {
            foreach (MenuEntry entry in page.GetComponentsInChildren<MenuEntry>(true))
            {
                if (entry.name == name)
                {
                    return entry;
                }
            }
            throw new InvalidOperationException("No entry " + name);
        }

        private static void Back(MenuPage page)
        {
            page.GetComponent<Selectable>().OnCancel();
        }

        private class SceneManagerAccess : SceneManager
        {
            public static void Use(SceneManager sceneManager)
            {
                Instance = sceneManager;
            }
        }

        [Fact]
        public void GraphicsPageStepsAntiAliasingTogglesVSyncAndSavesOnBack()
        {
            GameObject sceneManagerObject = new GameObject("SceneManager");
            sceneManagerObject.SetActive(false);
            SceneManagerAccess.Use(sceneManagerObject.AddComponent<SceneManager>());
            GraphicsMenuPage page = BuildPage<GraphicsMenuPage>();
            MenuEntryPlusMinus antiAliasing = (MenuEntryPlusMinus)Entry(page, "AntiAliasing");
            Assert.Equal("Anti-Aliasing", antiAliasing.LabelValue.text);
            Assert.Equal("4x", antiAliasing.TextValue.text);

            antiAliasing.PlusEntry.HandleInteract();
            antiAliasing.PlusEntry.HandleInteract();
            Assert.Equal("8x", antiAliasing.TextValue.text);
            Assert.Equal(8, QualitySettings.antiAliasing);
            for (int i = 0; i < 4; i++)
            {
                antiAliasing.MinusEntry.HandleInteract();
            }
            Assert.Equal("Off", antiAliasing.TextValue.text);
            Assert.Equal(0, QualitySettings.antiAliasing);
            antiAliasing.PlusEntry.HandleInteract();

            MenuEntry vSync = Entry(page, "VSync");
            Assert.Equal("VSync: On", vSync.EntryText.text);
            vSync.HandleInteract();
            Assert.Equal("VSync: Off", vSync.EntryText.text);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Back(page);

            Game.Restart();
            PlayerSettingsManager.Instance.Initialize();
            Assert.Equal(2, PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing);
            Assert.Equal(0, PlayerSettingsManager.Instance.PlayerSettings.VSync);
        }

        [Fact]
        public void DemoPageCyclesTheModeAndItTakesEffectOnTheNextStart()
        {
            DemoManager.Instance.Initialize();
            Assert.Equal(DemoSettings.DemoModeEnum.FromFile, DemoManager.Instance.Settings.Mode);
            DemoMenuPage page = BuildPage<DemoMenuPage>();
            MenuEntryPlusMinus mode = (MenuEntryPlusMinus)Entry(page, "DemoMode");
            Assert.Equal("FromFile", mode.TextValue.text);

            mode.PlusEntry.HandleInteract();
            Assert.Equal("Off", mode.TextValue.text);
            mode.PlusEntry.HandleInteract();
            mode.PlusEntry.HandleInteract();
            mode.MinusEntry.HandleInteract();
            Assert.Equal("Conference", mode.TextValue.text);
            Assert.False(DemoManager.Instance.Settings.ShowRestartDemoLabels);
            Back(page);

            Game.Restart();
            PlayerSettingsManager.Instance.Initialize();
            DemoManager.Instance.Initialize();
            Assert.Equal(DemoSettings.DemoModeEnum.Conference, DemoManager.Instance.Settings.Mode);
            Assert.True(DemoManager.Instance.Settings.ShowRestartDemoLabels);
        }
    }
}
