/*
 * Sets up a tournament before the game starts: it saves player settings with a mirrored second
 * screen and writes tournamentSettings.xml into the save folder. Turns are then played from the
 * setup room's whiteboard. StartTournament must run first in each test; StrikeOut and Continue
 * then take a turn from the whiteboard to a detonation and back again. The tests assert the
 * whiteboard, the post-game result page and the mirrored overlay's scoreboards, which Rows and
 * Shown flatten to text. The file's fixed seed of 5 is checked against
 * GameplayState.BombSeedToUse.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using Host;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Tournament mode from tournamentSettings.xml, played through the Host's scenes: the
    /// whiteboard in the setup room, the team's round, its score on the whiteboard and on the
    /// mirrored display's scoreboards, and the next turn.
    /// </summary>
    public class TournamentTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a fresh install and
        /// writes its own files.
        /// </summary>
        public TournamentTests()
        {
            NewInstall();
        }

        /// <summary>
        /// A player past the first launch, whose second screen mirrors the game, starts with the
        /// organisers' tournament file in the save folder.
        /// </summary>
        private static void StartTournament(string teams, string missions)
        {
            // The settings are initialised, changed and saved before the game starts, so the
            // started game reads the mirrored mode.
            PlayerSettingsManager.Instance.Initialize();
            PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.MirroredVR;
            PlayerSettingsManager.Instance.SavePlayerSettings();
            // The teams and missions are raw XML fragments of string elements spliced in as given.
            // The tie-breaker is always firsttime, and FixedSeed 5 is the value the round's seed
            // is checked against.
            File.WriteAllText(SavedFile("tournamentSettings.xml"),
                "<TournamentSettings><Enabled>true</Enabled><Name>Office Cup</Name><Teams>" + teams + "</Teams>" +
                "<MissionIDs>" + missions + "</MissionIDs><TieBreakerMissionID>firsttime</TieBreakerMissionID>" +
                "<TurnOrder>Fixed</TurnOrder><SeedStyle>UseFixed</SeedStyle><FixedSeed>5</FixedSeed></TournamentSettings>");
            StartInSetupRoom();
        }

        /// <summary>
        /// The table's rows, header first, each as its cells' texts.
        /// </summary>
        private static string Rows(ScoreTable table)
        {
            // Rows are joined by " / " and each row's cells by spaces, with TextMeshPro texts
            // before UI Text texts and underline tags removed. For example, two teams before any
            // round give "Team Round 1 Round 2 Total / Reds - - 0 / Blues - - 0".
            return string.Join(" / ", table.GetComponentsInChildren<Assets.Scripts.UI.ScoreTableRow>().Select(row =>
                string.Join(" ", row.GetComponentsInChildren<TextMeshPro>().Select(t => t.text)
                    .Concat(row.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text))).Replace("<u>", "")));
        }

        private static MirrorOverlayScoreboard Overlay()
        {
            return SecondScreenManager.Instance.MirroredDisplayOverlay.ScoreboardOverlay;
        }

        private static string Shown(UnityEngine.UI.Text text)
        {
            // An inactive text gives "(hidden)", so leftover content on a hidden text cannot
            // satisfy an assert.
            return text.gameObject.activeInHierarchy ? text.text : "(hidden)";
        }

        [Fact]
        public void ADefusedTurnScoresTheSecondsLeftOnTheWhiteboardAndScoreboardsAndTheNextTeamIsUp()
        {
            StartTournament("<string>Reds</string><string>Blues</string>", "<string>firsttime</string><string>onestepup</string>");
            // The whiteboard's start button takes the binder's place.
            Assert.Equal("[mainScene] selected: StartButton | Start", GameHost.Describe());
            // Right then left shows that the dossier is Start's neighbour, and returns the
            // selection to Start.
            Type("right");
            Assert.Equal("[mainScene] selected: Dossier(Clone)", GameHost.Describe());
            Type("left");
            TournamentWhiteboard board = Object.FindObjectOfType<TournamentWhiteboard>();
            Assert.False(Object.FindObjectOfType<SetupRoom>().BombBinder.gameObject.activeSelf);
            Assert.Equal("Office Cup / Next up:\nReds / The First Bomb", board.TitleText.text + " / " + board.NextRoundText.text + " / " + board.TournamentDetailPage.TextTitle.Text);
            Assert.Equal("Team Round 1 Round 2 Total / Reds - - 0 / Blues - - 0", Rows(board.ScoreboardTable));
            Assert.Equal("Team Round 1 Round 2 Total / Reds - - 0 / Blues - - 0", Rows(Overlay().BetweenRoundScoreboard.ScoreTable));

            // Reds play the round's mission with its seed; the mirrored display follows the timer.
            Type("a");
            Run(20f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.ID);
            // This matches FixedSeed 5 from the tournament file.
            Assert.Equal(5, GameplayState.BombSeedToUse);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            MidRoundScoreboard mid = Overlay().MidRoundScoreboard;
            // The mid-round score is the whole seconds left, floored and read in the same step as
            // the texts so the two agree.
            Assert.Equal("Round 1 Reds " + Mathf.FloorToInt(bomb.GetTimer().TimeRemaining), Shown(mid.RoundText) + " " + Shown(mid.TeamText) + " " + Shown(mid.ScoreText));

            PassEveryModule(bomb);
            Run(15f);
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            ResultTournamentPage result = SceneManager.Instance.PostGameState.Room.BombBinder.ResultTournamentPage;
            Assert.True(result.gameObject.activeInHierarchy);
            Assert.True(result.DefusedStamp.activeSelf);
            // A defused turn scores the floor of the seconds left on the record, which the
            // 300-second bomb keeps below 300.
            int score = Mathf.FloorToInt(RecordManager.Instance.GetCurrentRecord().TimeRemaining);
            Assert.InRange(score, 250, 299);
            Assert.False(mid.gameObject.activeInHierarchy);
            // Unplayed rounds show "-", Blues' total is 0, and Reds' total equals their one round.
            Assert.Equal("Team Round 1 Round 2 Total / Reds " + score + " - " + score + " / Blues - - 0", Rows(Overlay().BetweenRoundScoreboard.ScoreTable));

            // Continue: back in the setup room the whiteboard has the score and Blues are next.
            Type("left");
            Assert.Equal("[gameplayScene] selected: ContinueButton | Continue", GameHost.Describe());
            Type("a");
            Run(5f);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            // The setup room has loaded again, so the whiteboard is looked up again after the
            // scene change.
            board = Object.FindObjectOfType<TournamentWhiteboard>();
            Assert.Equal("Next up:\nBlues", board.NextRoundText.text);
            Assert.Equal("Team Round 1 Round 2 Total / Reds " + score + " - " + score + " / Blues - - 0", Rows(board.ScoreboardTable));
            Assert.Equal("[mainScene] selected: StartButton | Start", GameHost.Describe());
        }

        /// <summary>
        /// From the setup room: start the turn and strike out on the first module.
        /// </summary>
        private static void StrikeOut()
        {
            Type("a");
            Run(20f);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            // Any solvable module will do here, because the first one takes every strike.
            BombComponent module = bomb.BombComponents.First(c => c.IsSolvable);
            // HandleStrike is non-public, so it is invoked by reflection once per allowed strike,
            // NumStrikesToLose times in all, which detonates the bomb.
            for (int i = 0; i < bomb.NumStrikesToLose; i++)
            {
                typeof(BombComponent).GetMethod("HandleStrike", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(module, new object[] { InteractionTypeEnum.PushButton });
            }
            Assert.True(bomb.HasDetonated);
            // Ten seconds after the detonation reach the post-game, or the setup room when the
            // post-game is skipped.
            Run(10f);
        }

        private static void Continue()
        {
            // Left then a picks Continue, as in the defused test, and five seconds bring back the
            // setup room.
            Type("left", "a");
            Run(5f);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
        }

        [Fact]
        public void AnExplodedTurnScoresNothingAndTheLastTurnEndsTheTournamentWithItsWinner()
        {
            StartTournament("<string>Solo</string>", "<string>firsttime</string>");
            StrikeOut();
            Assert.Equal(SceneManager.State.PostGame, SceneManager.Instance.CurrentState);
            ResultTournamentPage result = SceneManager.Instance.PostGameState.Room.BombBinder.ResultTournamentPage;
            Assert.True(result.Stamp.activeSelf);
            Assert.False(result.DefusedStamp.activeSelf);
            // X marks an exploded round, which adds 0 to the total.
            Assert.Equal("Team Round 1 Total / Solo X 0", Rows(Overlay().BetweenRoundScoreboard.ScoreTable));

            Continue();
            TournamentWhiteboard board = Object.FindObjectOfType<TournamentWhiteboard>();
            // With one team and one mission, the last turn ends the tournament, and the whiteboard
            // hides the mission page and the start button.
            Assert.Equal("Team Solo wins!", board.NextRoundText.text);
            Assert.Equal("Team Round 1 Total / Solo X 0", Rows(board.ScoreboardTable));
            Assert.False(board.TournamentDetailPage.gameObject.activeSelf);
            Assert.False(board.StartButton.activeSelf);
        }

        [Fact]
        public void ATieAfterTheLastRoundGoesToTheTieBreaker()
        {
            // There is only one mission, so both teams striking out leaves them tied at 0.
            StartTournament("<string>Reds</string><string>Blues</string>", "<string>somethingoldsomethingnew</string>");
            StrikeOut();
            Continue();
            StrikeOut();
            Continue();

            // Both scored 0: the tie-breaker's mission is added as a round after the first, with
            // Reds up.
            TournamentWhiteboard board = Object.FindObjectOfType<TournamentWhiteboard>();
            // The tie-breaker mission, firsttime, is added as Round 2, with Reds up first again.
            Assert.Equal("Next up:\nReds / The First Bomb", board.NextRoundText.text + " / " + board.TournamentDetailPage.TextTitle.Text);
            Assert.Equal("Team Round 1 Round 2 Total / Reds X - 0 / Blues X - 0", Rows(board.ScoreboardTable));
            Type("a");
            Run(20f);
            Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.ID);
            // The overlay names this round "Tie-breaker Round" rather than giving a number.
            Assert.Equal("Tie-breaker Round Reds", Shown(Overlay().MidRoundScoreboard.RoundText) + " " + Shown(Overlay().MidRoundScoreboard.TeamText));
        }

        [Fact]
        public void WithThePostGameSkippedATurnGoesStraightBackToTheWhiteboardWithTheNextTeamUp()
        {
            // This is written before the start so that the demo settings skip the tournament
            // post-game.
            File.WriteAllText(SavedFile("demoSettings.xml"),
                "<DemoSettings><Mode>FromFile</Mode><SkipTournamentPostGame>true</SkipTournamentPostGame></DemoSettings>");
            StartTournament("<string>Reds</string><string>Blues</string>", "<string>firsttime</string>");
            StrikeOut();
            // StrikeOut's ten seconds land straight in Setup, so no Continue is needed.
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            TournamentWhiteboard board = Object.FindObjectOfType<TournamentWhiteboard>();
            Assert.Equal("Next up:\nBlues", board.NextRoundText.text);
            // Blues have not played yet, so their row shows "-" and a total of 0.
            Assert.Equal("Team Round 1 Total / Reds X 0 / Blues - 0", Rows(board.ScoreboardTable));
        }
    }
}
