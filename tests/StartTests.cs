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
