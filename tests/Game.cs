using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using Host;
using log4net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game afresh for a test, as a new run of the program would: an empty engine, the
    /// game's singletons and statics unset, and a persistent data folder of the test's own. Then
    /// plays it as the Host does: frames of a fixed time, the Host's pad words.
    /// </summary>
    public static class Game
    {
        public static string DataFolder { get; private set; }

        public static void NewInstall()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataFolder);
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", null);
            Restart();
        }

        /// <summary>
        /// A new start on the same install: files stay, everything in memory goes.
        /// </summary>
        public static void Restart()
        {
            EngineLoop.Reset();
            LogManager.GetRepository(typeof(Game).Assembly).ResetConfiguration();
            // The control type and device in use and the next round's settings outlive the scenes,
            // but not the program.
            typeof(KTInputManager).GetField("currentControlType", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Assets.Scripts.Input.ControlType.Gaze);
            KTInputManager.CurrentDevice = InControl.InputDevice.Null;
            GameplayState.MissionToLoad = null;
            GameplayState.BombSeedToUse = -1;
            GameplayState.FreeplaySettings = null;
            SetupState.LastBombBinderTOCIndex = 0;
            SetupState.LastBombBinderTOCPage = 0;
            MainMenu.SHOW_DEMO_OPTIONS = false;
            foreach (Type type in typeof(Assets.Scripts.Settings.PlayerSettings).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && field.FieldType.IsAssignableFrom(type) && field.Name.ToLowerInvariant() == "instance")
                    {
                        // A singleton made eagerly is made anew; a lazy one on its next use.
                        bool eager = field.GetValue(null) != null && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract;
                        field.SetValue(null, eager ? Activator.CreateInstance(type, true) : null);
                    }
                }
            }
        }

        public static string SavedFile(string name)
        {
            return Path.Combine(DataFolder, name);
        }

        /// <summary>
        /// Frames for the given time, or until done says so.
        /// </summary>
        public static void Run(float seconds, Func<bool> done = null)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / 0.02f) && (done == null || !done()); i++)
            {
                EngineLoop.Step(0.02f);
            }
        }

        /// <summary>
        /// A word typed into the Host, then the given time.
        /// </summary>
        public static void Press(string word, float seconds = 0.5f)
        {
            Assert.True(GameHost.Press(word), word);
            Run(seconds);
        }

        public static void Type(params string[] words)
        {
            foreach (string word in words)
            {
                Press(word);
            }
        }

        /// <summary>
        /// An install whose player has seen the overview, verified the manual, done the controls
        /// tutorial and beaten the given missions; the next start reads it.
        /// </summary>
        public static void FinishFirstLaunch(params string[] beaten)
        {
            ProgressionManager.Instance.Initialize();
            ProgressionManager.Instance.RecordHasWatchedGameOverview();
            ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
            ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
            foreach (string mission in beaten)
            {
                ProgressionManager.Instance.RecordBeatMission(mission);
                ProgressionManager.Instance.RecordStartedAGame();
            }
            ProgressionManager.Instance.WriteProgressionSaveData();
            Restart();
        }

        /// <summary>
        /// Boots through the Host's scenes to the title and continues into mainScene.
        /// </summary>
        public static void StartToMainScene()
        {
            GameHost.Start();
            Run(1f);
            Press("a", 3f);
        }

        /// <summary>
        /// A player past the first launch, with the given missions beaten, starts into the setup room.
        /// </summary>
        public static void StartInSetupRoom(params string[] beaten)
        {
            FinishFirstLaunch(beaten);
            StartToMainScene();
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
        }

        /// <summary>
        /// A component on the bomb, as the generator places it.
        /// </summary>
        public static T Place<T>(Bomb bomb, T component) where T : BombComponent
        {
            component.transform.parent = bomb.transform;
            component.Bomb = bomb;
            bomb.BombComponents.Add(component);
            return component;
        }

        /// <summary>
        /// Every solvable module passes, as its expert's answers would make it.
        /// </summary>
        public static void PassEveryModule(Bomb bomb)
        {
            MethodInfo handlePass = typeof(BombComponent).GetMethod("HandlePass", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (BombComponent component in bomb.BombComponents.FindAll(c => c.IsSolvable))
            {
                handlePass.Invoke(component, null);
            }
        }
    }
}
