using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Logging;
using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Host;
using InControl;
using log4net;
using log4net.Core;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Issue 10's start: the game boots through the Host's scenes with stepped time and is played
    /// with the Host's pad words.
    /// </summary>
    public class StartTests
    {
        public StartTests()
        {
            NewInstall();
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
            Assert.Equal("[mainScene] selected: Bomb1 || Select the bomb", GameHost.Describe());
            Type("a", "a", "right", "right", "a", "b", "b", "right", "a", "right", "a", "a");
            Type("rsright", "rsright", "rsright", "rsright", "rsright", "b", "b");
            Run(1f);
            Assert.Equal("[mainScene] selected: ContinueButton | Continue", GameHost.Describe());

            Press("a", 3f);
            Assert.True(ProgressionManager.Instance.HasCompletedControlsTutorial());
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.StartsWith("[mainScene] selected: BombBinder", GameHost.Describe());

            // Space gives the second screen's manual to the keyboard on this first visit.
            Press("space");
            Assert.True(SecondScreenManager.Instance.SecondScreenInteractiveManual.InteractiveManual.gameObject.activeInHierarchy);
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
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            Assert.Equal(300f, bomb.TotalTime);
            Assert.Equal(3, bomb.GetSolvableComponentCount());
            Assert.StartsWith("[gameplayScene] selected: Bomb", GameHost.Describe());

            Run(310f);
            Assert.True(SceneManager.Instance.GameplayState.Bomb.HasDetonated);
            Run(10f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            Assert.True(SceneManager.Instance.PostGameState.Room.BombBinder.ResultExplodedPage.gameObject.activeInHierarchy);
            Assert.Equal("[gameplayScene] selected: RetryButton | Retry", GameHost.Describe());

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
            Press("right");
            Assert.Same(SceneManager.Instance.GameplayState.Room.MainMenu.Selectable, GameHost.CurrentSelectable());
            Type("a", "down");
            Assert.Equal("ReturnToSetup", GameHost.CurrentSelectable().name);
            Press("a", 3f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);

            Type("a", "down", "down", "a", "a");
            Run(20f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            Type("right", "a", "down", "down");
            Assert.Equal("QuitGame", GameHost.CurrentSelectable().name);
            Press("a", 1f);
            Assert.True(EngineLoop.QuitRequested);
        }

        /// <summary>
        /// Moves the selection across its parent's grid to the target with the pad's d-pad.
        /// </summary>
        private static void Walk(Component target)
        {
            Selectable goal = target.GetComponent<Selectable>();
            Selectable[] grid = goal.Parent.Children;
            int row = goal.Parent.ChildRowLength;
            int to = System.Array.IndexOf(grid, goal);
            for (int i = 0; i < 12 && GameHost.CurrentSelectable() != goal; i++)
            {
                int from = System.Array.IndexOf(grid, GameHost.CurrentSelectable());
                string across = to % row > from % row ? "right" : to % row < from % row ? "left" : null;
                string along = to / row > from / row ? "down" : to / row < from / row ? "up" : null;
                // Row by row first (a move lands on the nearest filled slot); where none is left
                // that way, across.
                Press(along ?? across, 0.1f);
                if (System.Array.IndexOf(grid, GameHost.CurrentSelectable()) == from && across != null)
                {
                    Press(across, 0.1f);
                }
            }
            Assert.Same(goal, GameHost.CurrentSelectable());
        }

        /// <summary>
        /// Defuses the first mission's bomb with the pad as its expert would say: the wire the
        /// rules name, the keypad's symbols in their column's order, the button tapped or held
        /// until the timer shows the digit for its light.
        /// </summary>
        private static void Defuse()
        {
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            Press("a");

            WireSetComponent wires = bomb.BombComponents.OfType<WireSetComponent>().Single();
            Walk(wires);
            Press("a");
            Walk(wires.GetComponent<Selectable>().Children[RuleManager.Instance.WireRuleSet.GetSolutionIndex(wires)]);
            Press("a");
            Press("b");

            KeypadComponent keypad = bomb.BombComponents.OfType<KeypadComponent>().Single();
            List<string> column = RuleManager.Instance.KeypadRuleSet.PrecedenceLists.First(list => keypad.buttons.All(button => list.Contains(button.GetText())));
            Walk(keypad);
            Press("a");
            foreach (KeypadButton button in keypad.buttons.OrderBy(button => column.IndexOf(button.GetText())))
            {
                Walk(button);
                Press("a");
            }
            Press("b");

            ButtonComponent bigButton = bomb.BombComponents.OfType<ButtonComponent>().Single();
            ButtonRuleSet rules = RuleManager.Instance.ButtonRuleSet;
            Walk(bigButton);
            Press("a");
            if (rules.RuleList.First(rule => rule.IsMet(bigButton)).GetSolution(bigButton) == ButtonRuleSet.TAP)
            {
                Press("a");
            }
            else
            {
                GameHost.Pad.SetControlValue(InputControlType.Action1, 1f);
                Run(1f);
                string digit = rules.ReleaseDigits[bigButton.IndicatorColor].ToString();
                Run(20f, () => TimerComponent.GetFormattedTime(bomb.GetTimer().TimeRemaining, false).Contains(digit));
                GameHost.Pad.SetControlValue(InputControlType.Action1, 0f);
                Run(0.1f);
            }
            Assert.Equal(0, bomb.NumStrikes);
            Assert.True(bomb.IsSolved());
        }

        [Fact]
        public void DefusingTheBombShowsTheDefusedResultsAndContinueReturnsToSetupWithProgressAndRecordsThatSurviveARestart()
        {
            StartFirstMission();
            Run(20f);
            Defuse();
            Run(15f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            Assert.True(SceneManager.Instance.PostGameState.Room.BombBinder.ResultDefusedPage.gameObject.activeInHierarchy);
            Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
            Assert.Equal("[gameplayScene] selected: RetryButton | Retry", GameHost.Describe());

            Press("left");
            Assert.Equal("[gameplayScene] selected: ContinueButton | Continue", GameHost.Describe());
            Press("a", 3f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            // The game's own log of the round holds no error.
            Assert.Empty(LogManager.GetRepository(typeof(Bomb).Assembly).GetAppenders().OfType<SaveOnRequestAppender>().Single().GetEvents().Where(e => e.Level >= Level.Error).Select(e => e.RenderedMessage));

            Restart();
            StartToMainScene();
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
            Assert.True(ProgressionManager.Instance.CanPlayFreeplay());
            Assert.Equal(3, RecordManager.Instance.GetBestRecordForMission("firsttime").ModuleSolveCount);
        }

        [Fact]
        public void TheGameStartsToTheTitleAndAClickTakesItToTheMainScene()
        {
            GameHost.Start();
            Run(1f);
            Assert.Equal("loadingScene", GameHost.SceneName);
            Assert.Contains("Press a button or click to continue", GameHost.Describe());

            Press("click", 2f);
            Assert.Equal("mainScene", GameHost.SceneName);
            Assert.NotNull(SceneManager.Instance);
        }
    }
}
