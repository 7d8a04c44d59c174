using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Logging;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Host;
using log4net;
using log4net.Core;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Jobs played with the Host's typed words and read from what it prints: the first
    /// mission defused with the big button held by its printed colours (its results, progress and
    /// record kept over a restart), a round exploded by strikes and its results page, the whiteboard
    /// after a tournament turn, and a binder mission started and a module picked on a turned bomb
    /// with the pointer word; and Simon in the second mission solved from its printed colours and
    /// flashes.
    /// </summary>
    public class HostTests
    {
        public HostTests()
        {
            NewInstall();
        }

        private static string Selected()
        {
            return GameHost.Describe().Replace("[gameplayScene] selected: ", "");
        }

        /// <summary>
        /// What the Host prints of the page the selection has come onto, once its texts have settled.
        /// </summary>
        private static string ShownPage()
        {
            string page = string.Empty;
            Run(5f, () => (page = GameHost.Page()).Length > 0);
            return page;
        }

        /// <summary>
        /// From the setup room: the first mission from the binder, on a bomb whose big button is
        /// held; past the loading scene and the intro, with the bomb picked up.
        /// </summary>
        private static Bomb StartFirstMission()
        {
            GameplayState.BombSeedToUse = 3;
            Type("a", "down", "down", "a", "a");
            Run(20f);
            Press("a");
            return SceneManager.Instance.GameplayState.Bomb;
        }

        /// <summary>
        /// Moves the selection across its parent's grid to the target with the d-pad, row by row
        /// first (a move lands on the nearest filled slot), across where none is left that way.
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
                Press((to / row > from / row ? "down" : to / row < from / row ? "up" : null) ?? across, 0.1f);
                if (System.Array.IndexOf(grid, GameHost.CurrentSelectable()) == from && across != null)
                {
                    Press(across, 0.1f);
                }
            }
            Assert.Same(goal, GameHost.CurrentSelectable());
        }

        /// <summary>
        /// Whether the manual (the default seed's rules, worked out by hand) says to tap the button
        /// printed so: yellow, or blue saying DETONATE; any other is held.
        /// </summary>
        private static bool Tapped(string button)
        {
            return button.Contains("(yellow") || button.Contains("(blue) | DETONATE");
        }

        /// <summary>
        /// Opens the big button's lid and puts the selection on the button.
        /// </summary>
        private static string SelectBigButton(Bomb bomb)
        {
            Walk(bomb.BombComponents.OfType<ButtonComponent>().Single());
            Press("a");
            return Selected();
        }

        [Fact]
        public void TheFirstMissionIsDefusedFromTypedWordsWithTheBigButtonHeldByItsPrintedColoursAndKeptOverARestart()
        {
            StartInSetupRoom();
            Bomb bomb = StartFirstMission();

            WireSetComponent wires = bomb.BombComponents.OfType<WireSetComponent>().Single();
            Walk(wires);
            Press("a");
            Walk(wires.GetComponent<Selectable>().Children[RuleManager.Instance.WireRuleSet.GetSolutionIndex(wires)]);
            Type("a", "b");

            KeypadComponent keypad = bomb.BombComponents.OfType<KeypadComponent>().Single();
            Walk(keypad);
            Press("a");
            List<string> column = RuleManager.Instance.KeypadRuleSet.PrecedenceLists.First(list => keypad.buttons.All(key => list.Contains(key.GetText())));
            foreach (KeypadButton key in keypad.buttons.OrderBy(key => column.IndexOf(key.GetText())))
            {
                Walk(key);
                Press("a");
            }
            Press("b");

            // The button's colour and label are printed; held, so is its strip's colour, and the
            // timer goes on printing until it shows the strip's digit.
            string button = SelectBigButton(bomb);
            Assert.Matches(@"^Button \((red|blue|yellow|white)\) \| [A-Z]+$", button);
            Assert.False(Tapped(button));
            Press("hold a", 1f);
            string held = Selected();
            Assert.Matches(@"^Button \(\w+, strip (red|blue|yellow|white)\)", held);
            // The manual's release digits: 2 for a yellow strip, 6 for the others.
            string digit = held.Contains("strip yellow") ? "2" : "6";
            GameHost.Changes();
            Run(20f, () => GameHost.Changes().Contains(digit));
            Press("release a");

            Assert.Equal(0, bomb.NumStrikes);
            Assert.True(bomb.IsSolved());

            // The defused results; Continue goes back to the setup room, and the round's log holds
            // no error. What was won is there on the next start.
            Run(15f);
            Assert.True(SceneManager.Instance.PostGameState.Room.BombBinder.ResultDefusedPage.gameObject.activeInHierarchy);
            Type("left", "a");
            Run(3f);
            Assert.Equal(SceneManager.State.Setup, SceneManager.Instance.CurrentState);
            Assert.Empty(LogManager.GetRepository(typeof(Bomb).Assembly).GetAppenders().OfType<SaveOnRequestAppender>().Single().GetEvents().Where(e => e.Level >= Level.Error).Select(e => e.RenderedMessage));
            Restart();
            StartToMainScene();
            Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
            Assert.True(ProgressionManager.Instance.CanPlayFreeplay());
            Assert.Equal(3, RecordManager.Instance.GetBestRecordForMission("firsttime").ModuleSolveCount);
        }

        /// <summary>
        /// Works the big button the wrong way until the bomb explodes.
        /// </summary>
        private static void StrikeOut(Bomb bomb)
        {
            string button = SelectBigButton(bomb);
            for (int i = 0; i < bomb.NumStrikesToLose; i++)
            {
                Type(Tapped(button) ? "hold a" : "a");
                Press("release a", 0.2f);
            }
            Assert.True(bomb.HasDetonated);
            Run(10f);
        }

        [Fact]
        public void ARoundExplodedByStrikesShowsItsResultsPageTexts()
        {
            StartInSetupRoom();
            StrikeOut(StartFirstMission());
            Assert.Equal("RetryButton | Retry", Selected());
            Assert.Matches(@"^ \| Continue \| Retry \| The First Bomb \| Time Remaining \| 4:\d\d\.\d\d \| Cause of Explosion \| The Button \| 5:00 \| 3 Modules \| 3 Strikes$", ShownPage());
        }

        [Fact]
        public void TheWhiteboardIsShownAgainAfterATournamentTurn()
        {
            File.WriteAllText(SavedFile("tournamentSettings.xml"),
                "<TournamentSettings><Enabled>true</Enabled><Name>Office Cup</Name><Teams><string>Reds</string><string>Blues</string></Teams>" +
                "<MissionIDs><string>firsttime</string></MissionIDs><TieBreakerMissionID>firsttime</TieBreakerMissionID>" +
                "<TurnOrder>Fixed</TurnOrder><SeedStyle>UseFixed</SeedStyle><FixedSeed>3</FixedSeed></TournamentSettings>");
            StartInSetupRoom();
            Assert.Contains("Office Cup | Next up: Reds |", ShownPage());
            Type("a");
            Run(20f);
            Press("a");
            StrikeOut(SceneManager.Instance.GameplayState.Bomb);
            Type("left", "a");
            Run(5f);
            Assert.Equal(" | Office Cup | Next up: Blues | Team | Round 1 | Total | Reds | X | 0 | Blues | - | 0 | The First Bomb | Three modules on the front face, five minutes on the timer. | 5:00 | 3 Modules | 3 Strikes | Start", ShownPage());
        }

        [Fact]
        public void WithThePointerWordABinderMissionIsStartedAndAWireOnTheTurnedBombCut()
        {
            StartInSetupRoom();
            Assert.False(GameHost.Press("point Nothing Of That Name"));
            // A click hands the controls to the mouse; the pointer picks up the binder, the
            // mission and its start.
            Type("click", "point BombBinder", "click", "point The First Bomb");
            Assert.Equal("[mainScene] selected: MissionEntry(Clone) | Game Overview | 0.1  pointer: MissionEntry(Clone) | The First Bomb | 1.1", GameHost.Describe());
            GameplayState.BombSeedToUse = 3;
            Type("click", "point Start");
            Press("click", 20f);
            Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.ID);

            // The bomb picked up with the pointer and turned with the pad (each push of the stick
            // turns it 198 degrees), its wires entered: the wire pointed at is the one cut.
            Type("point Bomb", "click", "b");
            for (int i = 0; i < 7; i++)
            {
                Press("rsright");
            }
            Type("click", "point Wires", "click", "point Wire1");
            Assert.Equal("[gameplayScene] selected: Wire0 (white)  pointer: Wire1 (blue)", GameHost.Describe());
            Type("point Wire0", "click");
            Assert.Equal("[gameplayScene] selected: Wire0 (white, cut)", GameHost.Describe());
        }

        [Fact]
        public void SimonInTheSecondMissionIsSolvedFromThePrintedColoursAndFlashes()
        {
            StartInSetupRoom("firsttime");
            GameplayState.BombSeedToUse = 2;
            Type("a", "down", "down", "down", "a", "a");
            Run(20f);
            // The manual asks whether the serial number, printed on the bomb, has a vowel. It has,
            // and with no strike red asks for yellow, blue for green, green for blue, yellow for red.
            Assert.Matches("[AEIOU]", Selected().Split('|')[1]);
            Dictionary<string, string> answers = new Dictionary<string, string> { { "red", "yellow" }, { "blue", "green" }, { "green", "blue" }, { "yellow", "red" } };
            Press("a");
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            SimonComponent simon = bomb.BombComponents.OfType<SimonComponent>().Single();
            Walk(simon);
            Press("a");
            // Each button by the colour printed with it.
            Dictionary<string, SimonButton> buttons = simon.buttons.ToDictionary(button =>
            {
                Walk(button);
                return Regex.Match(Selected(), @"^Button\d \((\w+)\)$").Groups[1].Value;
            });
            for (int flashed = 1; !simon.IsSolved; flashed++)
            {
                // The flashes printed from now on, the last press's own taken before.
                GameHost.Signals();
                List<string> flashes = new List<string>();
                Run(10f, () =>
                {
                    flashes.AddRange(Regex.Matches(GameHost.Signals(), @"flash (\w+)").Select(match => match.Groups[1].Value));
                    return flashes.Count == flashed;
                });
                Assert.Equal(flashed, flashes.Count);
                foreach (string flash in flashes)
                {
                    Walk(buttons[answers[flash]]);
                    Press("a");
                }
            }
            Assert.Equal(0, bomb.NumStrikes);
        }
    }
}
