using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 10's start: the game boots through the Host's scenes with stepped time and is played
    /// with the Host's pad words.
    /// </summary>
    [Collection("Game")]
    public class StartTests : System.IDisposable
    {
        public StartTests()
        {
            Game.NewInstall();
        }

        public void Dispose()
        {
            Game.Restart();
        }

        private static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.02f)
            {
                EngineLoop.Step(0.02f);
            }
        }

        private static void Press(string word, float seconds = 0.5f)
        {
            Assert.True(GameHost.Press(word));
            Run(seconds);
        }

        /// <summary>
        /// Boots to the title and continues into mainScene.
        /// </summary>
        private static void StartToMainScene()
        {
            GameHost.Start();
            Run(1f);
            Press("a", 3f);
        }

        /// <summary>
        /// An install whose player has seen the overview, verified the manual and done the
        /// controls tutorial.
        /// </summary>
        private static void FinishFirstLaunch()
        {
            ProgressionManager.Instance.Initialize();
            ProgressionManager.Instance.RecordHasWatchedGameOverview();
            ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
            ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
            ProgressionManager.Instance.WriteProgressionSaveData();
            Game.Restart();
        }

        private static void Type(params string[] words)
        {
            foreach (string word in words)
            {
                Press(word);
            }
        }

        [Fact]
        public void AFirstStartGoesThroughTheOverviewVerificationAndControlsTutorialToSetup()
        {
            StartToMainScene();
            Assert.Equal(SceneManager.State.Unlock, SceneManager.Instance.CurrentState);
            Assert.Equal("[mainScene] selected: NextButton | Next", GameHost.Describe());

            // The overview's three panels; the last button finishes it.
            Type("a", "a");
            Assert.Equal("[mainScene] selected: NextButton | Finish", GameHost.Describe());
            Press("a", 1f);
            Assert.True(ProgressionManager.Instance.HasWatchedGameOverview());
            Assert.Equal("[mainScene] selected: Key1 | 1", GameHost.Describe());

            // A wrong code is refused, the manual's code accepted.
            Type("1", "2", "3", "enter");
            Run(1f);
            Assert.False(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
            foreach (char digit in ManualMetaData.LOCK_CODE)
            {
                Press(digit.ToString());
            }
            Press("enter", 3f);
            Assert.True(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
            Assert.Equal("[mainScene] selected: StartButton | Start", GameHost.Describe());

            // The controls tutorial: cut the third wire of the first bomb, put it down, press the
            // second bomb's button, turn the bomb and put it down.
            Press("a", 2f);
            Assert.Equal("[mainScene] selected: Bomb1", GameHost.Describe());
            Type("a", "a", "right", "right", "a", "b", "b", "right", "a", "right", "a", "a");
            Type("rsright", "rsright", "rsright", "rsright", "rsright", "b", "b");
            Run(1f);
            Assert.Equal("[mainScene] selected: ContinueButton | Continue", GameHost.Describe());

            Press("a", 3f);
            Assert.True(ProgressionManager.Instance.HasCompletedControlsTutorial());
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.StartsWith("[mainScene] selected: BombBinder", GameHost.Describe());
        }

        [Fact]
        public void ALaterStartGoesStraightToTheSetupRoom()
        {
            FinishFirstLaunch();
            StartToMainScene();
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.StartsWith("[mainScene] selected: BombBinder", GameHost.Describe());

            Press("down");
            Assert.StartsWith("[mainScene] selected: Dossier", GameHost.Describe());
        }

        [Fact]
        public void TheGameStartsToTheTitleAndAButtonTakesItToTheMainScene()
        {
            GameHost.Start();
            Run(1f);
            Assert.Equal("loadingScene", GameHost.SceneName);
            Assert.Contains("Press a button or click to continue", GameHost.Describe());

            Press("a", 2f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.NotNull(SceneManager.Instance);
        }
    }
}
