using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Manual;
using Assets.Scripts.Rules;
using BombGame;
using TMPro;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rule sets drawn from a seed, asked without a bomb.
    /// </summary>
    public class RulesTests
    {
        private static readonly WireColor[] SequenceColors = { WireColor.red, WireColor.blue, WireColor.black };

        private static RuleManager Rules(int seed)
        {
            RuleManager.Instance.Initialize(seed);
            return RuleManager.Instance;
        }

        /// <summary>
        /// What each rule set answers, written out, one entry per rule set.
        /// </summary>
        private static List<string> Answers(RuleManager rules)
        {
            var answers = new List<string>();
            answers.Add(string.Join(";", rules.WireRuleSet.RulesDictionary.SelectMany(pair => pair.Value.Select(rule => pair.Key + rule.GetQueryString() + rule.GetSolutionString()))));
            answers.Add(string.Join(";", rules.ButtonRuleSet.RuleList.Select(rule => rule.GetQueryString() + rule.GetSolutionString())) + string.Join(",", rules.ButtonRuleSet.ReleaseDigits));
            answers.Add(string.Join(";", rules.KeypadRuleSet.PrecedenceLists.Select(list => string.Join(",", list))));
            answers.Add(rules.MemoryRuleSet.ToString());
            answers.Add(string.Join(";", rules.MazeRuleSet.GetMazes()));
            answers.Add(rules.SimonRuleSet.AskVowel + string.Join(";", Enumerable.Range(0, 3).Select(strikes => string.Join(",", rules.SimonRuleSet.GetSolutionMap(null, strikes)) + string.Join(",", rules.SimonRuleSet.MapsIfQueryHolds[strikes]))));
            answers.Add(string.Join(";", rules.MorseCodeRuleSet.WordDict));
            answers.Add(string.Join(";", rules.NeedyKnobRuleSet.LEDConfigurations.Select((leds, i) => string.Concat(leds.Select(on => on ? 1 : 0)) + rules.NeedyKnobRuleSet.Solutions[i])));
            answers.Add(string.Concat(SequenceColors.SelectMany(color => Enumerable.Range(0, WireSequenceRuleSetGenerator.NumWiresPerColour).SelectMany(number => Enumerable.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE).Select(to => rules.WireSequenceRuleSet.ShouldBeSnipped(color, number, to) ? 1 : 0)))));
            RhythmHeavenRuleSet rhythm = rules.RhythmHeavenRuleSet;
            answers.Add(string.Join(",", rhythm.WireThreshold, rhythm.WireDontCutNumber, rhythm.FuseThreshold, rhythm.FuseDontCutNumber, rhythm.SwitchThreshold, rhythm.SwitchDontCutNumber, rhythm.KnobThreshold, rhythm.KnobDontCutNumber));
            answers.Add(string.Join(";", rules.WhosOnFirstRuleSet.displayWordToButtonIndexMap) + string.Join(";", rules.WhosOnFirstRuleSet.precedenceMap.Select(pair => pair.Key + string.Join(",", pair.Value))));
            answers.Add(string.Join(";", AllVennStates().Select(state => rules.VennWireRuleSet.RuleDict[state])));
            return answers;
        }

        private static IEnumerable<VennWireState> AllVennStates()
        {
            return Enumerable.Range(0, 16).Select(i => new VennWireState((i & 1) != 0, (i & 2) != 0, (i & 4) != 0, (i & 8) != 0));
        }

        /// <summary>
        /// A module or a part of one, not woken, holding the given values (member name, value, ...)
        /// as the module would hold them.
        /// </summary>
        private static T Part<T>(params object[] shown) where T : UnityEngine.Component
        {
            UnityEngine.GameObject part = new UnityEngine.GameObject(typeof(T).Name);
            part.SetActive(false);
            T component = part.AddComponent<T>();
            for (int i = 0; i < shown.Length; i += 2)
            {
                FieldInfo field = typeof(T).GetField((string)shown[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(component, shown[i + 1]);
                }
                else
                {
                    typeof(T).GetProperty((string)shown[i]).SetValue(component, shown[i + 1]);
                }
            }
            return component;
        }

        private static KeypadButton[] Labelled(params string[] labels)
        {
            return labels.Select(label => Part<KeypadButton>("Text", Part<TextMeshPro>("text", label))).ToArray();
        }

        /// <summary>
        /// The answer of the first rule that applies, as the manual is read.
        /// </summary>
        private static int Answer(List<Rule> rules, BombComponent module)
        {
            return rules.First(rule => rule.IsMet(module)).GetSolution(module);
        }

        [Fact]
        public void TheSameSeedGivesTheSameRulesAndAnotherSeedOthers()
        {
            List<string> first = Answers(Rules(RuleManager.DEFAULT_SEED));
            List<string> again = Answers(Rules(RuleManager.DEFAULT_SEED));
            List<string> other = Answers(Rules(RuleManager.DEFAULT_SEED + 1));

            Assert.Equal(first, again);
            for (int i = 0; i < first.Count; i++)
            {
                Assert.NotEqual(first[i], other[i]);
            }
        }

        /// <summary>
        /// Answers worked out by hand from the rules the default seed gives the manual, quoted in
        /// the comments: the modules' rule lists asked of a module showing the given state.
        /// </summary>
        [Fact]
        public void TheModulesAnswerAsTheDefaultManualReadsByHand()
        {
            RuleManager rules = Rules(RuleManager.DEFAULT_SEED);

            // Six wires: "If there is more than one black wire, cut the first black wire. If there is
            // more than one yellow wire, cut the first yellow wire." One black and two yellow: the second.
            WireColor[] colours = { WireColor.red, WireColor.yellow, WireColor.white, WireColor.yellow, WireColor.black, WireColor.white };
            Assert.Equal(1, rules.WireRuleSet.GetSolutionIndex(Part<WireSetComponent>("wires", colours.Select(colour => Part<SnippableWire>("color", colour)).ToList())));

            // "If the button is blue and says "DETONATE", press and immediately release the button. If
            // the button is yellow, press and immediately release the button. If none of the above
            // apply, hold the button": a yellow HOLD is tapped, a blue PRESS is held; a yellow strip's digit is 2.
            Assert.True(rules.ButtonRuleSet.ButtonReleased(Part<ButtonComponent>("ButtonColor", ButtonColor.Yellow, "ButtonInstruction", ButtonInstruction.Hold)));
            Assert.False(rules.ButtonRuleSet.ButtonReleased(Part<ButtonComponent>("ButtonColor", ButtonColor.Blue, "ButtonInstruction", ButtonInstruction.Press)));
            Assert.Equal(2, rules.ButtonRuleSet.ReleaseDigits[BigButtonLEDColor.Yellow]);

            // Keys ҈ Ω Ψ Ѧ: only the first column, Ѧ Ϙ Ψ ѯ ѣ ҈ Ω, holds all four, so Ѧ comes before Ψ.
            KeypadButton[] keys = Labelled("҈", "Ω", "Ψ", "Ѧ");
            Assert.False(rules.KeypadRuleSet.ButtonPushed(0, 2, keys));
            Assert.True(rules.KeypadRuleSet.ButtonPushed(0, 3, keys));

            // Memory, stage 1: "If the display is 3, press the button labeled "2"."; stage 2: "If the
            // display is 4, press the button in the same position as you pressed in stage 1."
            Assert.Equal(3, Answer(rules.MemoryRuleSet.RulesDictionary[0], Part<MemoryComponent>("Buttons", Labelled("3", "1", "4", "2"), "DisplaySequence", "34")));
            Assert.Equal(3, Answer(rules.MemoryRuleSet.RulesDictionary[1], Part<MemoryComponent>("Buttons", Labelled("2", "4", "1", "3"), "DisplaySequence", "34", "currentStage", 1, "buttonIndicesPressed", new List<int> { 3 })));

            // Simon (red, blue, green, yellow) asks whether the serial number has a vowel. With one and
            // no strikes a blue flash asks for green, without one for red; with one and a strike, red asks for green.
            SerialNumber vowel = Part<SerialNumber>("SerialNumberString", "AB3XY4");
            Assert.Equal(2, rules.SimonRuleSet.GetSolutionMap(vowel, 0)[1]);
            Assert.Equal(0, rules.SimonRuleSet.GetSolutionMap(Part<SerialNumber>("SerialNumberString", "BC3XY4"), 0)[1]);
            Assert.Equal(2, rules.SimonRuleSet.GetSolutionMap(vowel, 1)[0]);

            // The needy knob's LEDs on, off, off, off, on, off, off, off, off, on, on, on: up.
            Assert.Equal(Direction.Up, rules.NeedyKnobRuleSet.GetSolution(Part<NeedyKnobComponent>("LEDConfiguration", "X...X....XXX".Select(led => led == 'X').ToArray())));
        }

        /// <summary>
        /// Answers read by hand off the tables the default seed gives the manual.
        /// </summary>
        [Fact]
        public void TheRuleTablesAnswerAsTheDefaultManualReadsByHand()
        {
            RuleManager rules = Rules(RuleManager.DEFAULT_SEED);

            // Wire sequence: the second blue wire is cut to A or C, the fourth only to B.
            Assert.True(rules.WireSequenceRuleSet.ShouldBeSnipped(WireColor.blue, 1, 2));
            Assert.False(rules.WireSequenceRuleSet.ShouldBeSnipped(WireColor.blue, 3, 2));

            // Morse: "jolly" is answered on 3.545 MHz.
            Assert.Equal("jolly", rules.MorseCodeRuleSet.WordDict[545]);

            // The maze marked in column 4, row 2 and column 1, row 3: from the top left corner the
            // way goes down, and right is a wall.
            Maze maze = rules.MazeRuleSet.GetMazes().Single(m => m.GetCell(3, 1).IsIdentifier && m.GetCell(0, 2).IsIdentifier);
            Assert.False(MazeCell.WallBetween(maze.GetCell(0, 0), maze.GetCell(0, 1), false));
            Assert.True(MazeCell.WallBetween(maze.GetCell(0, 0), maze.GetCell(1, 0), false));

            // Complicated wires: a red wire with its LED on is cut if there is a parallel port ("P").
            Assert.Equal(CutInstruction.CutIfParallelPortPresent, rules.VennWireRuleSet.RuleDict[new VennWireState(true, false, false, true)]);

            // Who's on first: "FOUR" reads the second button; on "HEAR" look for ERR, HIRE, HIGHER first.
            Assert.Equal(1, rules.WhosOnFirstRuleSet.displayWordToButtonIndexMap["FOUR"]);
            Assert.Equal(new[] { "ERR", "HIRE", "HIGHER" }, rules.WhosOnFirstRuleSet.precedenceMap["HEAR"].Take(3));

            // Rhythm: once two fuses have come, the fifth part is left: wire, fuse, fuse and switch
            // are played, the knob after them is not.
            Assert.True(rules.RhythmHeavenRuleSet.ShouldInteract(4, 1, 2, 1, 0));
            Assert.False(rules.RhythmHeavenRuleSet.ShouldInteract(5, 1, 2, 1, 1));
        }

        [Fact]
        public void WireSequenceAnswersEveryWireAndCutsEachWireSomewhere()
        {
            WireSequenceRuleSet rules = Rules(RuleManager.DEFAULT_SEED).WireSequenceRuleSet;

            foreach (WireColor color in SequenceColors)
            {
                for (int number = 0; number < WireSequenceRuleSetGenerator.NumWiresPerColour; number++)
                {
                    Assert.Contains(Enumerable.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE), to => rules.ShouldBeSnipped(color, number, to));
                }
            }
            Assert.False(rules.ShouldBeSnipped(WireColor.yellow, 0, 0));
            Assert.False(rules.ShouldBeSnipped(WireColor.red, WireSequenceRuleSetGenerator.NumWiresPerColour, 0));
        }

        [Fact]
        public void EveryMorseFrequencyHasAWordTheModuleCanBlink()
        {
            MorseCodeRuleSet rules = Rules(RuleManager.DEFAULT_SEED).MorseCodeRuleSet;

            Assert.NotEmpty(rules.ValidFrequencies);
            Assert.Equal(rules.ValidFrequencies.OrderBy(f => f).Distinct(), rules.ValidFrequencies);
            Assert.All(rules.ValidFrequencies, frequency =>
            {
                Assert.InRange(frequency, 500, 600);
                Assert.Matches("^[a-z0-9]+$", rules.WordDict[frequency]);
            });
            Assert.Equal(rules.WordDict.Count, rules.WordDict.Values.Distinct().Count());
        }

        [Fact]
        public void MazesArePerfectWithUniqueIdentifiers()
        {
            List<Maze> mazes = Rules(RuleManager.DEFAULT_SEED).MazeRuleSet.GetMazes();
            var identifiers = new HashSet<string>();

            Assert.Equal(9, mazes.Count);
            foreach (Maze maze in mazes)
            {
                // A perfect maze: every cell reachable, and one passage fewer than cells (no loops).
                var reached = new HashSet<MazeCell> { maze.GetCell(0, 0) };
                var open = new Queue<MazeCell>(reached);
                int passages = 0;
                while (open.Count > 0)
                {
                    MazeCell cell = open.Dequeue();
                    foreach (int[] step in new[] { new[] { 0, -1 }, new[] { 1, 0 }, new[] { 0, 1 }, new[] { -1, 0 } })
                    {
                        int x = cell.X + step[0];
                        int y = cell.Y + step[1];
                        if (x < 0 || x >= 6 || y < 0 || y >= 6)
                        {
                            continue;
                        }
                        MazeCell next = maze.GetCell(x, y);
                        Assert.Equal(MazeCell.WallBetween(cell, next, false), MazeCell.WallBetween(next, cell, false));
                        if (!MazeCell.WallBetween(cell, next, false))
                        {
                            passages++;
                            if (reached.Add(next))
                            {
                                open.Enqueue(next);
                            }
                        }
                    }
                }
                Assert.Equal(36, reached.Count);
                Assert.Equal(35 * 2, passages);

                List<MazeCell> marked = reached.Where(cell => cell.IsIdentifier).ToList();
                Assert.Equal(2, marked.Count);
                Assert.All(marked, cell => Assert.True(identifiers.Add(cell.X + "," + cell.Y)));
            }
        }

        [Fact]
        public void RhythmRulesAskToLeaveOnlyTheLastPartOfTheQueue()
        {
            RhythmHeavenRuleSet rules = Rules(RuleManager.DEFAULT_SEED).RhythmHeavenRuleSet;
            int[] thresholds = { rules.WireThreshold, rules.FuseThreshold, rules.SwitchThreshold, rules.KnobThreshold };
            int[] dontCut = { rules.WireDontCutNumber, rules.FuseDontCutNumber, rules.SwitchDontCutNumber, rules.KnobDontCutNumber };
            var random = new Random(0);

            Assert.True(rules.ShouldInteract(0, 0, 0, 0, 0));
            for (int needed = 0; needed < 4; needed++)
            {
                // The module's limits: spare parts of the other kinds, each below its threshold.
                int spare = dontCut[needed] - thresholds[needed];
                int othersBelow = Enumerable.Range(0, 4).Where(kind => kind != needed).Sum(kind => thresholds[kind] - 1);
                Assert.InRange(spare, 1, othersBelow);

                for (int round = 0; round < 20; round++)
                {
                    // A queue as the module builds it: the needed kind, spare parts, and a spare one last.
                    var spares = Enumerable.Range(0, 4).Where(kind => kind != needed).SelectMany(kind => Enumerable.Repeat(kind, thresholds[kind] - 1)).OrderBy(kind => random.Next()).Take(spare).ToList();
                    var queue = spares.Skip(1).Concat(Enumerable.Repeat(needed, thresholds[needed])).OrderBy(kind => random.Next()).ToList();
                    queue.Add(spares[0]);

                    int[] counts = new int[4];
                    for (int i = 0; i < queue.Count; i++)
                    {
                        counts[queue[i]]++;
                        Assert.Equal(i < queue.Count - 1, rules.ShouldInteract(i + 1, counts[0], counts[1], counts[2], counts[3]));
                    }
                }
            }
        }

        [Fact]
        public void SimonMapsEachFlashToADifferentButtonForEveryStrikeCount()
        {
            SimonRuleSet rules = Rules(RuleManager.DEFAULT_SEED).SimonRuleSet;

            for (int strikes = 0; strikes < 5; strikes++)
            {
                Assert.Equal(new[] { 0, 1, 2, 3 }, rules.GetSolutionMap(null, strikes).OrderBy(i => i));
            }
        }

        [Fact]
        public void NeedyKnobPatternsAreDistinctAndEachPointsSomewhere()
        {
            NeedyKnobRuleSet rules = Rules(RuleManager.DEFAULT_SEED).NeedyKnobRuleSet;

            Assert.All(rules.LEDConfigurations, leds => Assert.Equal(NeedyKnobRuleSetGenerator.NUM_LEDS, leds.Length));
            Assert.Equal(rules.LEDConfigurations.Count, rules.LEDConfigurations.Select(leds => string.Concat(leds)).Distinct().Count());
            Assert.Equal(new[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right }, rules.Solutions.Distinct());
        }

        [Fact]
        public void ManualGeneratorsWriteTheMazesAndTheVennDiagram()
        {
            RuleManager rules = Rules(RuleManager.DEFAULT_SEED);
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string workingDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                List<Maze> mazes = rules.MazeRuleSet.GetMazes();
                MazeImageGenerator.BuildMazeImages(mazes);
                VennDiagramGenerator.SaveToSVG(rules.VennWireRuleSet);

                string images = Path.Combine(ManualConstants.MANUAL_IMG_FOLDER, "maze");
                for (int i = 0; i < mazes.Count; i++)
                {
                    Assert.Equal(mazes[i].ToSVG(), File.ReadAllText(Path.Combine(images, "maze" + i + ".svg")));
                }
                string dump = File.ReadAllText(Path.Combine(ManualConstants.MANUAL_GEN_FOLDER, "mazedump.txt"));
                Assert.All(mazes, maze => Assert.Contains("\"" + maze + "\",", dump));
                Assert.Contains("<img src=\"maze8.svg\"/>", File.ReadAllText(Path.Combine(ManualConstants.MANUAL_GEN_FOLDER, "index.html")));

                string venn = Path.Combine(ManualConstants.MANUAL_IMG_FOLDER, "venn");
                string diagram = File.ReadAllText(Path.Combine(venn, "venndiagram.svg"));
                Assert.Equal(4, Regex.Matches(diagram, "<ellipse").Count);
                // One letter per state: C cut, D do not cut, S serial, P parallel port, B batteries.
                string letters = string.Concat(Regex.Matches(diagram, ">([CDSPB])</text>").Select(match => match.Groups[1].Value));
                Assert.Equal(16, letters.Length);
                Assert.Equal(rules.VennWireRuleSet.RuleDict[new VennWireState(true, true, true, true)], (CutInstruction)"CDSPB".IndexOf(letters[14]));
                Assert.Equal(rules.VennWireRuleSet.RuleDict[new VennWireState(false, false, false, false)], (CutInstruction)"CDSPB".IndexOf(letters[15]));
                Assert.Contains("LED is on", File.ReadAllText(Path.Combine(venn, "legend.svg")));
            }
            finally
            {
                Directory.SetCurrentDirectory(workingDirectory);
                Directory.Delete(folder, true);
            }
        }
    }
}
