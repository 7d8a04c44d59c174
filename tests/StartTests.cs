/*
 * Drives the game through its scenes from a fresh install and checks the selected control through
 * GameHost.Describe after each step. Inputs are the Game helpers' pad words, and time is run in
 * stepped seconds. Each test reaches its starting point in one of four ways: StartToMainScene for
 * a first start, StartInSetupRoom for a later one, StartFirstMission to open the binder's first
 * mission, or GameHost.Start for the title. Progress is read from the ProgressionManager and
 * SceneManager singletons, so every assert depends on the order of the inputs before it and on
 * enough time having run for each scene change.
 */
using System.Linq;
using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using Host;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The start: the game boots through the Host's scenes with stepped time and is played
    /// with the Host's pad words.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test begins from a
        /// fresh install.
        /// </summary>
        public StartTests()
        {
            NewInstall();
        }

        [Fact]
        public void AFirstStartGoesThroughTheOverviewVerificationAndControlsTutorialToSetup()
        {
            StartToMainScene();
            // A first start lands in the Unlock state with the overview's Next button selected.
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
            // The typed 123 is refused, and the bomb class stays locked.
            Run(1f);
            Assert.False(ProgressionManager.Instance.HasUnlockedCurrentBombClass());
            // Each character of the manual's code is pressed as its own pad word, so the digit
            // words share their names with the digits.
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
            Assert.Equal("[mainScene] selected: Bomb1 || Select the bomb", GameHost.Describe());
            // This covers the first bomb's wire and putting it down, then the second bomb's
            // button.
            Type("a", "a", "right", "right", "a", "b", "b", "right", "a", "right", "a", "a");
            // The five rsright words turn the bomb, and the two b presses put it down before
            // Continue appears.
            Type("rsright", "rsright", "rsright", "rsright", "rsright", "b", "b");
            Run(1f);
            Assert.Equal("[mainScene] selected: ContinueButton | Continue", GameHost.Describe());

            Press("a", 3f);
            Assert.True(ProgressionManager.Instance.HasCompletedControlsTutorial());
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.StartsWith("[mainScene] selected: BombBinder", GameHost.Describe());
        }

        [Fact]
        public void ALaterStartGoesStraightToTheSetupRoomWhoseDossierQuitsTheGame()
        {
            StartInSetupRoom();
            Assert.StartsWith("[mainScene] selected: BombBinder", GameHost.Describe());

            Press("right");
            Assert.StartsWith("[mainScene] selected: Dossier", GameHost.Describe());
            Type("a", "down", "a");
            Run(1f);
            Assert.True(EngineLoop.QuitRequested);
        }

        /// <summary>
        /// From the setup room: pick up the binder, go down to the first mission and start it.
        /// </summary>
        private static void StartFirstMission()
        {
            StartInSetupRoom();
            Type("a", "down", "down");
            Assert.Equal("[mainScene] selected: MissionEntry(Clone) | The First Bomb | 1.1", GameHost.Describe());
            // The two presses of a open and start the mission, and callers then run time for it to
            // load.
            Type("a", "a");
        }

        [Fact]
        public void ABinderMissionLoadsThroughTheLoadingScreenIntoARoundWhoseBombExplodesToTheExplodedResultsAndRetryReplaysIt()
        {
            StartFirstMission();
            Run(2.5f);
            Assert.Equal("gameplayLoadingScene", GameHost.SceneName);
            Run(8f);
            Assert.Equal("gameplayScene", GameHost.SceneName);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            // The first mission's bomb has 300 seconds and three solvable modules; that total is
            // why 310 seconds are run below.
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            Assert.Equal(300f, bomb.TotalTime);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
            Assert.StartsWith("[gameplayScene] selected: Bomb", GameHost.Describe());

            // 310 seconds outlast the 300-second timer, so the bomb has detonated. Ten more
            // seconds reach the post-game with the exploded page open and Retry selected.
            Run(310f);
            Assert.True(SceneManager.Instance.GameplayState.Bomb.HasDetonated);
            Run(10f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            Assert.True(SceneManager.Instance.PostGameState.Room.BombBinder.ResultExplodedPage.gameObject.activeInHierarchy);
            Assert.Equal("[gameplayScene] selected: RetryButton | Retry", GameHost.Describe());

            // Retry reloads the same mission, firsttime, with a bomb that has not gone off.
            Press("a", 5f);
            Assert.Equal("gameplayScene", GameHost.SceneName);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.ID);
            Assert.False(SceneManager.Instance.GameplayState.Bomb.HasDetonated);
        }

        [Fact]
        public void TheDossierDuringARoundReturnsToTheSetupRoomOrQuitsTheGame()
        {
            StartFirstMission();
            Run(20f);
            // During a round, right moves the selection from the bomb to the room's main menu.
            Press("right");
            Assert.Same(SceneManager.Instance.GameplayState.Room.MainMenu.Selectable, GameHost.CurrentSelectable());
            Type("a", "down");
            Assert.Equal("ReturnToSetup", GameHost.CurrentSelectable().name);
            Press("a", 3f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);

            // This is the same path as StartFirstMission, taken from the setup room the round
            // returned to.
            Type("a", "down", "down", "a", "a");
            Run(20f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            // In the second round the dossier's third entry is QuitGame, which ends the game.
            Type("right", "a", "down", "down");
            Assert.Equal("QuitGame", GameHost.CurrentSelectable().name);
            Press("a", 1f);
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void TheGameStartsToTheTitleAndAClickTakesItToTheMainScene()
        {
            // No start helper is used here, so the game begins at the title in loadingScene.
            GameHost.Start();
            Run(1f);
            Assert.Equal("loadingScene", GameHost.SceneName);
            Assert.Contains("Press a button or click to continue", GameHost.Describe());

            // A click, rather than a pad word, continues to the main scene.
            Press("click", 2f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.NotNull(SceneManager.Instance);
        }
    }
}
