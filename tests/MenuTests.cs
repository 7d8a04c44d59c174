/*
 * Tests for the demo recorder manager and for the menus in the setup room. Each test class's
 * constructor calls NewInstall, and xUnit builds a new instance for every test, so each test
 * starts from a fresh install. MenuTests builds one mission and one demo project that both of its
 * tests share. It starts the manager from a deactivated object, so every field is set before
 * activation starts it. RoomMenuTests steers the setup room with Type and Run, then checks what is
 * selected through GameHost.Describe, and reads the text of the pages it finds in the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts;
using Assets.Scripts.DemoRecorder;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using System.Linq;
using Host;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The demo jobs on the player the Host's resources hold: the demo recorder records the
    /// fixed camera's glance into a demo project and plays it back onto it through the demo camera,
    /// and refuses to record over recorded data.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Shared by both tests; each test that needs recorded data puts its own array into Data.
        /// </summary>
        private readonly DemoProject project;
        /// <summary>
        /// A bare object that fills all three prefab slots, so whatever the manager creates from
        /// them carries no behaviour.
        /// </summary>
        private readonly GameObject emptyPrefab;

        public MenuTests()
        {
            NewInstall();
            PlayerSettingsManager.Instance.Initialize();
            // The player with its camera rig, which the manager's platform start makes, and the
            // demo camera that playback loads.
            InputPrefabs.RegisterResources();
            using (EngineLoop.Prefabs())
            {
                emptyPrefab = new GameObject("Empty");
            }

            // Only the name matters: recording copies it into GameplayState.MissionToLoad, and the
            // test checks for it there.
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "demomission";
            project = ScriptableObject.CreateInstance<DemoProject>();
            project.Mission = mission;
            // The seed comes back as GameplayState.BombSeedToUse once recording starts.
            project.Seed = 7;
            // One target, named after the player's fixed camera; the recorder ends up on that
            // camera's object.
            project.Targets = new[] { new DemoProject.Target { DataType = DemoRecorderData.DataTypeEnum.HMD, ObjectName = "FixedCam" } };
        }

        /// <summary>
        /// The manager as a demo scene holds it; the scene manager, second screen and loading
        /// overlay it makes are left empty here.
        /// </summary>
        private DemoRecorderManager StartManager(DemoRecorderManager.DemoStateEnum state)
        {
            // Unity holds back Awake and OnEnable for a component added to an inactive object, so
            // the prefab slots, project and initial state are all set before the manager first
            // runs.
            GameObject managerObject = new GameObject("DemoRecorderManager");
            managerObject.SetActive(false);
            DemoRecorderManager manager = managerObject.AddComponent<DemoRecorderManager>();
            manager.SceneManagerPrefab = emptyPrefab;
            manager.SecondScreenManagerPrefab = emptyPrefab;
            manager.LoadingOverlayPrefab = emptyPrefab;
            manager.DemoProject = project;
            manager.InitialState = state;
            // Activation runs the manager's start with the state chosen above.
            managerObject.SetActive(true);
            return manager;
        }

        [Fact]
        public void RecordsTheFixedCamerasGlanceAndPlaysItBackThroughTheDemoCamera()
        {
            DemoRecorderManager recorderManager = StartManager(DemoRecorderManager.DemoStateEnum.Recording);
            Assert.Equal("demomission", GameplayState.MissionToLoad);
            Assert.Equal(7, GameplayState.BombSeedToUse);

            // The player glances right, a tenth further each step.
            PlayerController player = AbstractPlatformUtil.Instance.PlayerController;
            Transform fixedCam = player.GetMainCamera().transform;
            // The argument climbs from 0.1 to 1.0, and the last tick must read a yaw of 45
            // degrees, so each frame turns the camera 4.5 degrees more (10 × 4.5 = 45).
            for (int i = 1; i <= 10; i++)
            {
                player.RotateCamera(i / 10f, 0f);
                EngineLoop.Step(0.02f);
            }
            DemoRecorder recorder = fixedCam.GetComponent<DemoRecorder>();
            Assert.NotNull(recorder);
            // Stopped before the ticks are read, so the list cannot grow while it is checked.
            recorder.Stop();
            List<TransformTick> ticks = recorder.Data.Ticks;
            // Ten frames of 0.02 s make 0.2 s; at sixty fixed steps a second that is about twelve
            // ticks, so at least ten is a safe lower bound.
            Assert.True(ticks.Count >= 10, "one tick per fixed step");
            for (int t = 1; t < ticks.Count; t++)
            {
                // Sixty fixed steps a second: a frame holds one or two.
                float step = ticks[t].Rotation.eulerAngles.y - ticks[t - 1].Rotation.eulerAngles.y;
                // A second fixed step within one frame repeats the rotation (change 0); the first
                // step of a new frame shows that frame's full 4.5 degrees.
                Assert.True(Mathf.Abs(step) < 0.001f || Mathf.Abs(step - 4.5f) < 0.001f, "the glance a frame made");
            }
            Quaternion last = ticks[ticks.Count - 1].Rotation;
            // Quaternion.Angle compares orientations directly, so Euler wrap-around cannot affect
            // the result.
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 45f, 0f), last) < 0.01f);

            // The project keeps the recorded track, as the demo editor stores it; the player looks
            // ahead again, and playback outside VR turns the fixed camera through the demo camera.
            project.Data = new[] { recorder.Data };
            // The recording manager is removed before the playback manager is created, so the two
            // never run together.
            UnityEngine.Object.Destroy(recorderManager.gameObject);
            // Back to a yaw of 0, so any turn seen from here on comes from playback.
            player.RotateCamera(0f, 0f);
            EngineLoop.Step(0.02f);

            // The returned manager is not needed; the test checks the playback controller on the
            // fixed camera instead.
            StartManager(DemoRecorderManager.DemoStateEnum.Playback);
            List<float> seen = new List<float>();
            // Five frames more than there are ticks, and each frame holds at least one fixed step,
            // so playback runs past its last tick.
            for (int i = 0; i < ticks.Count + 5; i++)
            {
                EngineLoop.Step(0.02f);
                seen.Add(fixedCam.rotation.eulerAngles.y);
            }

            // The demo camera becomes the player's main camera, parented under the fixed camera it
            // follows.
            Assert.Equal("DemoCamera", player.GetMainCamera().name);
            Assert.Same(fixedCam, player.GetMainCamera().transform.parent);
            Assert.Equal(DemoPlaybackController.PlaybackStateEnum.Playing, fixedCam.GetComponent<DemoPlaybackController>().State);
            // Contains uses exact float equality, so some frame must show the middle tick's yaw
            // exactly as recorded.
            Assert.Contains(ticks[ticks.Count / 2].Rotation.eulerAngles.y, seen);
            Assert.True(Quaternion.Angle(last, fixedCam.rotation) < 0.01f);
            // The yaw goes from 0 to 45 without passing 360, so a plain comparison of neighbours
            // can check that the turn never runs backwards.
            for (int i = 1; i < seen.Count; i++)
            {
                Assert.True(seen[i] >= seen[i - 1], "playback runs forward");
            }
        }

        [Fact]
        public void RefusesToRecordIntoAProjectThatHoldsData()
        {
            // One tick is enough to count as recorded data.
            DemoRecorderData recorded = ScriptableObject.CreateInstance<DemoRecorderData>();
            recorded.Ticks.Add(new TransformTick { Position = Vector3.one, Rotation = Quaternion.identity });
            project.Data = new[] { recorded };
            // State None, so the manager starts without recording; recording is asked for below.
            DemoRecorderManager manager = StartManager(DemoRecorderManager.DemoStateEnum.None);
            EngineLoop.Step(0.02f);

            // The request must fail, leave the project's data and its single tick untouched, and
            // attach no recorder to the main camera.
            Assert.ThrowsAny<Exception>(() => manager.EnterState(DemoRecorderManager.DemoStateEnum.Recording));
            Assert.Same(recorded, project.Data[0]);
            Assert.Single(recorded.Ticks);
            Assert.Null(AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().GetComponent<DemoRecorder>());
        }
    }

    /// <summary>
    /// The jobs played from the setup room the Host builds: the binder, the freeplay case,
    /// the dossier and its pages, the result and leaderboard pages.
    /// </summary>
    public class RoomMenuTests
    {
        /// <summary>
        /// Only a fresh install; each test picks its own way into the setup room.
        /// </summary>
        public RoomMenuTests()
        {
            NewInstall();
        }

        /// <summary>
        /// Only the main scene's prefix is stripped, leaving "object | label"; in the gameplay
        /// scene the prefix stays, so those tests compare the whole Describe string.
        /// </summary>
        private static string Selected()
        {
            return GameHost.Describe().Replace("[mainScene] selected: ", "");
        }

        /// <summary>
        /// FindObjectOfType skips inactive objects, so this returns the page currently shown.
        /// </summary>
        private static MissionTableOfContentsPage ShownPage()
        {
            return UnityEngine.Object.FindObjectOfType<MissionTableOfContentsPage>();
        }

        /// <summary>
        /// The entries' texts, in hierarchy order, joined with " / ".
        /// </summary>
        private static string Lines(MissionTableOfContentsPage page)
        {
            return string.Join(" / ", page.EntryParent.GetComponentsInChildren<TextMeshPro>().Select(t => t.text));
        }

        /// <summary>
        /// Finds the entry through the binder's table-of-contents page manager by mission ID,
        /// whether or not its page is shown.
        /// </summary>
        private static MissionTableOfContentsMissionEntry Entry(string missionID)
        {
            return UnityEngine.Object.FindObjectOfType<BombBinder>().MissionTableOfContentsPageManager.GetMissionEntry(missionID);
        }

        [Fact]
        public void TheBinderListsStampsAndRedactsMissionsPagesAndItsDetailPageRefusesAMissionItCannotStart()
        {
            // The mission named here is the one that later shows the check stamp.
            StartInSetupRoom("firsttime");
            // The second mission now needs a mod that is not installed.
            MissionManager.Instance.GetMission("somethingoldsomethingnew").GeneratorSetting.ComponentPools[0].ModTypes.Add("NotInstalledModule");
            Type("a");
            Assert.Equal("MissionEntry(Clone) | Game Overview | 0.1", Selected());
            Assert.Equal("Section 0: Introduction / Game Overview / 0.1 / Controls Tutorial / 0.2 / Section 1: The Basics / The First Bomb / 1.1 / Section 2: Moderate / Something Old, Something New / 2.1", Lines(ShownPage()));
            Assert.True(Entry("firsttime").CheckStamp.activeSelf);
            Assert.False(Entry("somethingoldsomethingnew").CheckStamp.activeSelf);

            // Next page: the locked section's mission is redacted and cannot be selected.
            Type("down", "down", "down", "down");
            Assert.Equal("NextButton | Next", Selected());
            Type("a");
            Assert.Equal("PreviousButton | Previous", Selected());
            MissionTableOfContentsMissionEntry locked = Entry("onestepup");
            Assert.Equal("Section 3: Needy / 3.1 / Section 4: Challenging / 4.1 / Section 5: Extreme / 5.1 / Section 6: Exotic / 6.1", Lines(ShownPage()));
            Assert.Equal("One Step Up / Giant Leap / Fiendish / One With Everything", string.Join(" / ", ShownPage().GetComponentsInChildren<MissionTableOfContentsMissionEntry>().Select(e => e.EntryText.text)));
            Assert.False(locked.EntryText.gameObject.activeSelf);
            Assert.True(locked.RedactedStrips[0].gameObject.activeSelf);
            Assert.False(locked.IsSelectable());
            // Pressing Previous goes back to the first page, and the selection lands on its Next
            // button.
            Type("a");
            Assert.Equal("NextButton | Next", Selected());

            // The detail page shows the mission and refuses to start it, saying why.
            Type("up", "a");
            Assert.Equal("StartButton | Start", Selected());
            MissionDetailPage detail = UnityEngine.Object.FindObjectOfType<MissionDetailPage>();
            Assert.Equal("5:00 / 4 Modules / 3 Strikes", detail.TextTime.text + " / " + detail.TextModuleCount.text + " / " + detail.TextStrikes.text);
            Assert.Equal("Missing mods:\nNotInstalledModule", detail.TextDescription.text);
            // Pressing Start is refused: three seconds later the scene is still Setup and no
            // mission is queued.
            Type("a");
            Run(3f);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.Null(GameplayState.MissionToLoad);

            // Back leaves the detail page and selects the entry that opened it.
            Type("b");
            Assert.Equal("MissionEntry(Clone) | Something Old, Something New | 2.1", Selected());
        }

        [Fact]
        public void TheBinderOpensOnItsOnlyListWhenTheListLastViewedIsGone()
        {
            // The binder was last left on a second list, a mod's, and that mod is gone.
            FinishFirstLaunch();
            // Points at a second list when only one exists; the binder must fall back to the first
            // list rather than fail.
            SetupState.LastBombBinderTOCIndex = 1;
            StartToMainScene();
            Type("a");
            Assert.Equal("MissionEntry(Clone) | Game Overview | 0.1", Selected());
        }

        [Fact]
        public void AConferenceDemosBinderListsItsMissions()
        {
            // A demo settings file in Conference mode; its section name is used as the title of
            // section 1.
            File.WriteAllText(SavedFile("demoSettings.xml"),
                "<DemoSettings><Mode>FromFile</Mode><CustomToC>Conference</CustomToC><ConferenceToCSectionName>BOMBS</ConferenceToCSectionName></DemoSettings>");
            StartInSetupRoom();
            Type("a");
            Assert.Equal("Section 1: BOMBS / The First Bomb / 1.1 / One Step Up / 1.2 / Giant Leap / 1.3 / Fiendish / 1.4 / One With Everything / 1.5", Lines(ShownPage()));
        }

        private static void TypeTimes(int times, string word)
        {
            for (int i = 0; i < times; i++)
            {
                Type(word);
            }
        }

        /// <summary>
        /// Time, module count, needy and hardcore, joined with single spaces.
        /// </summary>
        private static string Shown(FreeplayDevice device)
        {
            return string.Join(" ", device.TimeText.text, device.ModuleCountText.text, device.NeedyText.text, device.HardcoreText.text);
        }

        [Fact]
        public void TheFreeplayCaseSetsItsRoundWithinItsLimitsStartsItAndKeepsTheSettingsForTheSession()
        {
            StartInSetupRoom("firsttime");
            // Left, then A, opens the freeplay case with its time-decrement button selected.
            Type("left", "a");
            Assert.Equal("TimeDecrement | -", Selected());
            FreeplayDevice device = UnityEngine.Object.FindObjectOfType<FreeplayDevice>();
            Assert.Equal("5:00 3 OFF OFF", Shown(device));

            Type("right");
            // Enough presses to reach the top, which the display holds at 10:00; the twenty
            // presses below likewise stop at 0:30.
            TypeTimes(11, "a");
            Assert.Equal("10:00", device.TimeText.text);
            Type("left");
            TypeTimes(20, "a");
            Assert.Equal("0:30", device.TimeText.text);
            Type("down");
            TypeTimes(2, "a");
            // Two presses down from 3 leave it at 3, so 3 is the lowest module count.
            Assert.Equal("3", device.ModuleCountText.text);
            Type("right");
            TypeTimes(9, "a");
            Assert.Equal("11", device.ModuleCountText.text);
            Type("left");
            // Seven presses down from 11 give 4, the count the started round reports.
            TypeTimes(7, "a");
            // Needy toggles on and off; a needy round is played in ModuleTests.
            Type("down", "a");
            Assert.Equal("ON", device.NeedyText.text);
            // Needy goes off again, and one step down hardcore goes on.
            Type("a", "down", "a");
            Assert.Equal("0:30 4 OFF ON", Shown(device));

            Type("down");
            Assert.Equal("StartButton | Start", Selected());
            Type("a");
            // Twelve seconds give the round time to load into gameplay.
            Run(12f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            Assert.Equal(30f, bomb.TotalTime);
            Assert.Equal(4, bomb.GetSolvableComponentCount());
            // With hardcore on, the round is lost at the first strike, against three strikes on
            // the default mission page.
            Assert.Equal(1, bomb.NumStrikesToLose);

            // Fifty seconds outlast the 30 s timer, so the bomb explodes and the game moves to
            // PostGame.
            Run(50f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            ResultFreeplayExplodedPage result = UnityEngine.Object.FindObjectOfType<ResultFreeplayExplodedPage>();
            Assert.Equal("0:30 4 Modules Needy: OFF Hardcore: ON", string.Join(" ", result.FreeplayTime.text, result.FreeplayModules.text, result.FreeplayNeedy.text, result.FreeplayHardcore.text));
            Assert.Equal("Time Remaining 0:00.00 Cause of Explosion Time Ran Out", string.Join(" ", new[] { result.RemainingTimeTitle, result.RemainingTime, result.CauseOfExplosionTitle, result.CauseOfExplosion }.Select(t => t.GetComponent<TextMeshPro>().text)));

            // Back in the setup room the case shows the last round's settings.
            Type("left");
            Assert.Equal("[gameplayScene] selected: ContinueButton | Continue", GameHost.Describe());
            Type("a");
            Run(5f);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Type("left", "a");
            // A newly found case shows the last round's settings instead of the defaults.
            Assert.Equal("0:30 4 OFF ON", Shown(UnityEngine.Object.FindObjectOfType<FreeplayDevice>()));
        }

        private static string Texts<T>() where T : Component
        {
            // The texts of the first active T, in hierarchy order, joined with spaces.
            return string.Join(" ", UnityEngine.Object.FindObjectOfType<T>().GetComponentsInChildren<TextMeshPro>().Select(t => t.text));
        }

        [Fact]
        public void TheDossiersSoundGraphicsOptionsAccessibilityAndCreditsPagesChangeWhatTheyShowForTheNextStart()
        {
            StartInSetupRoom();
            Type("right", "a");
            Assert.Equal("Options | Options", Selected());

            // Sound: music down two steps; effects down, up twice (stopping at full) and down.
            Type("a", "a");
            Assert.Equal("MusicDown | -", Selected());
            // Effects go down once and up twice and still read 100%, so 100 is the top; the final
            // step down leaves 90, as the saved settings show.
            Type("a", "a", "down", "a", "right", "a", "a");
            Assert.Equal("- 80% + - 100% + Back", Texts<SoundMenuPage>());
            Type("left", "a");

            // Graphics: anti-aliasing up past its top and down past off, then to 2x; VSync off.
            Type("b", "down", "a", "right", "a", "a", "a");
            Assert.Equal("- + Anti-Aliasing 8x VSync: On Back", Texts<GraphicsMenuPage>());
            Type("left", "a", "a", "a", "a");
            // Four presses down stop at Off, which also sets the engine's anti-aliasing to 0.
            Assert.Equal("- + Anti-Aliasing Off VSync: On Back", Texts<GraphicsMenuPage>());
            Assert.Equal(0, QualitySettings.antiAliasing);
            // One step up gives 2x and turns VSync off, as the saved settings show; the Options
            // page then sets vibration to No.
            Type("right", "a", "down", "a", "b", "down", "a");
            Assert.Equal("Vibration | Vibration: No", Selected());

            // Accessibility: the first veto takes the first module by name.
            Type("down", "down", "down", "a", "right", "a");
            AccessibilityMenuPage accessibility = UnityEngine.Object.FindObjectOfType<AccessibilityMenuPage>();
            // The page shows the module's display name; the settings store a separate ID, which is
            // read back below.
            Assert.Equal("Complicated Wires None", accessibility.Vetos[0].TextValue.text + " " + accessibility.Vetos[1].TextValue.text);

            // Credits: the toggle switches to the licences.
            Type("b", "down", "a", "right", "a");
            Assert.Equal("Back Credits Licenses", Texts<CreditsMenuPage>());

            Type("b", "b");
            Assert.Equal("Options | Options", Selected());

            // The next start reads them back.
            Restart();
            StartToMainScene();
            PlayerSettings settings = PlayerSettingsManager.Instance.PlayerSettings;
            Assert.Equal("80 90 2 0 False Venn", string.Join(" ", settings.MusicVolume, settings.SFXVolume, settings.AntiAliasing, settings.VSync, settings.RumbleEnabled, settings.AccessibilitySettings.AccessibilityVeto[0]));
        }

        [Fact]
        public void TheDemoPageCyclesTheModeAndItTakesEffectOnTheNextStart()
        {
            // The developers' switch that puts the demo page in the dossier.
            FinishFirstLaunch();
            // A static switch, set before the main scene starts so the dossier includes the demo
            // page.
            MainMenu.SHOW_DEMO_OPTIONS = true;
            StartToMainScene();
            Type("right", "a", "down", "a");
            Assert.Equal("- + Demo Mode FromFile Back", Texts<DemoMenuPage>());
            Type("right", "a");
            Assert.Equal("- + Demo Mode Off Back", Texts<DemoMenuPage>());
            Type("a", "a", "left", "a");
            Assert.Equal("- + Demo Mode Conference Back", Texts<DemoMenuPage>());
            // The label setting has not changed yet; after the restart, with the mode read back as
            // Conference, it is on.
            Assert.False(DemoManager.Instance.Settings.ShowRestartDemoLabels);
            Type("b");

            Restart();
            // No main scene is started here, so both managers are initialised directly to read
            // what was saved.
            PlayerSettingsManager.Instance.Initialize();
            DemoManager.Instance.Initialize();
            Assert.Equal(DemoSettings.DemoModeEnum.Conference, DemoManager.Instance.Settings.Mode);
            Assert.True(DemoManager.Instance.Settings.ShowRestartDemoLabels);
        }

        [Fact]
        public void ADefusedMissionShowsTheTimeLeftAndTheLeaderboardRanksFromTheService()
        {
            StartInSetupRoom();
            // Opens the binder, moves down to The First Bomb, opens its page and starts it.
            Type("a", "down", "down", "a", "a");
            Run(20f);
            PassEveryModule(SceneManager.Instance.GameplayState.Bomb);
            Run(15f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            BombBinder binder = SceneManager.Instance.PostGameState.Room.BombBinder;
            ResultDefusedPage result = binder.ResultDefusedPage;
            string timeLeft = result.RemainingTime.GetComponent<TextMeshPro>().text;
            // Minutes and seconds, then hundredths; the trailing star marks a new best time.
            Assert.Matches(@"^4:5\d\.\d\d\*$", timeLeft);
            Assert.Equal("* New best time", result.NewBestTime.GetComponent<TextMeshPro>().text);

            // The back of the page: the player's own score, ranked by the service.
            LeaderboardPage leaderboard = binder.LeaderboardPage;
            Assert.True(leaderboard.gameObject.activeInHierarchy);
            Assert.Equal("(All Players)", leaderboard.Subtitle.text);
            Assert.Equal("Top 1%", leaderboard.RankText.text.Trim());
            // The name shown is the player's own, as the Steam client reports it.
            Assert.Equal(Steamworks.SteamFriends.GetPersonaName(), leaderboard.NameText.text.Trim());
            Assert.Equal(timeLeft.TrimEnd('*'), leaderboard.TimeText.text.Trim());
            // Two steps left reach the leaderboard's friends button; pressing it switches to
            // friends only, and the button then offers the full list.
            Type("left", "left");
            Assert.Equal("[gameplayScene] selected: Button | VIEW FRIENDS", GameHost.Describe());
            Type("a");
            Run(1f);
            Assert.Equal("[gameplayScene] selected: Button | VIEW ALL", GameHost.Describe());
            Assert.Equal("(Friends Only) Top 1%", leaderboard.Subtitle.text + " " + leaderboard.RankText.text.Trim());
        }
    }
}
