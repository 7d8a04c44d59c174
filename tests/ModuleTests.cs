/*
 * Plays real rounds of the game and solves or strikes each module the way a player would. Play
 * starts a mission from the setup room and waits through loading and the intro; Module builds a
 * mission with one pool per type and returns the first module of a type; Attach puts a prototype
 * module on a bomb by hand. Hold and Press drive the SelectableManager like the gamepad's select
 * button, while Solution and the rule sets supply the answer the manual gives. The bomb field, set
 * by Play, is read by every later helper; passes fills from a static event that the constructor
 * subscribes to and Dispose unsubscribes from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Prototype.GasVent;
using Assets.Scripts.Components;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using Assets.Scripts.Settings;
using Host;
using UnityEngine;
using Xunit;
using static Tests.Game;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The module jobs in the round the Host's gameplay scene runs: the bomb its BombGenerator
    /// built, and each module solved and struck through the SelectableManager as the gamepad's select
    /// button works it, with the answer read from the rule sets as the manual gives it.
    /// </summary>
    public class ModuleTests : IDisposable
    {
        /// <summary>
        /// Set by Play; Attach takes null to mean that no round has started yet.
        /// </summary>
        private Bomb bomb;
        /// <summary>
        /// Every component reported through the global pass event during this test, in order.
        /// </summary>
        private readonly List<BombComponent> passes = new List<BombComponent>();

        /// <summary>
        /// A player past the first launch, started to the setup room.
        /// </summary>
        public ModuleTests()
        {
            NewInstall();
            StartInSetupRoom();
            // The handler sits on a static event, so Dispose must remove it or later tests would
            // keep adding to this instance's list.
            Events.BombComponentEvents.OnComponentPass += OnPass;
        }

        public void Dispose()
        {
            Events.BombComponentEvents.OnComponentPass -= OnPass;
        }

        private void OnPass(BombComponent component, bool finalPass)
        {
            passes.Add(component);
        }

        /// <summary>
        /// The round started from the setup room as the binder or the freeplay case starts it, past
        /// the loading scene and the intro, with the timer running.
        /// </summary>
        private void Play(string missionId, FreeplaySettings freeplay = null)
        {
            // The mission id and freeplay settings are static values read when gameplay loads, so
            // they are set before entering.
            GameplayState.MissionToLoad = missionId;
            GameplayState.FreeplaySettings = freeplay;
            SceneManager.Instance.EnterGameplayState(false);
            // Waits up to 40 s for the gameplay scene and state; the next Run gives the intro 8.1
            // s to finish so that the timer is running.
            Run(40f, () => GameHost.SceneName == "gameplayScene" && SceneManager.Instance.CurrentState == SceneManager.State.Gameplay);
            Run(8.1f);
            bomb = SceneManager.Instance.GameplayState.Bomb;
        }

        /// <summary>
        /// A round of a mission with one pool per type, found in the mission database by its id.
        /// </summary>
        private void Play(int strikes, params ComponentTypeEnum[] types)
        {
            // The new mission allows 600 s and activates needies after 1 s; it is registered in
            // the database so Play can find it by ID. For example, Play(3, Wires, Wires) makes two
            // pools that each hold only Wires, so the bomb gets two wire modules.
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "moduletest";
            mission.GeneratorSetting = new GeneratorSetting
            {
                NumStrikes = strikes,
                TimeLimit = 600f,
                TimeBeforeNeedyActivation = 1,
                ComponentPools = types.Select(type => new ComponentPool { ComponentTypes = new List<ComponentTypeEnum> { type } }).ToList()
            };
            MissionManager.Instance.MissionDB.AddMission(mission);
            Play(mission.ID);
        }

        /// <summary>
        /// A round lenient on strikes; the first module of type T.
        /// </summary>
        private T Module<T>(params ComponentTypeEnum[] types) where T : BombComponent
        {
            // Nine strikes to lose keeps the tests' deliberate wrong presses from ending the
            // round.
            Play(9, types);
            return bomb.BombComponents.OfType<T>().First();
        }

        /// <summary>
        /// A prototype module, which no mission names, put on the bomb (of a wire module, on the
        /// first call) as the generator would place it.
        /// </summary>
        private T Attach<T>(T prefab) where T : BombComponent
        {
            // A wire round is started only to supply a bomb; later calls reuse that bomb.
            if (bomb == null)
            {
                Module<WireSetComponent>(ComponentTypeEnum.Wires);
            }
            T module = Object.Instantiate(prefab);
            // The prototype is wired in by hand: parented to the bomb's visual transform, given
            // the bomb, its strike and pass events hooked to the bomb's handlers, and added to the
            // component list.
            module.transform.parent = bomb.visualTransform;
            module.Bomb = bomb;
            module.OnStrike += bomb.OnStrike;
            module.OnPass += bomb.OnPass;
            bomb.BombComponents.Add(module);
            // One frame is stepped so the new object starts before Activate is called.
            EngineLoop.Step(0.02f);
            module.Activate();
            return module;
        }

        /// <summary>
        /// The target selected and the select button pressed on it, as the gamepad does.
        /// </summary>
        private static Selectable Hold(Component target)
        {
            SelectableManager manager = KTInputManager.Instance.SelectableManager;
            manager.Select(target.GetComponent<Selectable>());
            manager.HandleInteract();
            // Returns whatever the manager holds after the interact, which is the selectable that
            // callers release with OnInteractEnded.
            return manager.GetCurrentSelectable();
        }

        /// <summary>
        /// Pressed and let go, then a frame.
        /// </summary>
        private static void Press(Component target)
        {
            Hold(target).OnInteractEnded();
            EngineLoop.Step(0.02f);
        }

        /// <summary>
        /// What the module shows on its light or screen but keeps in a field of its own.
        /// </summary>
        private static T Shown<T>(object module, string field)
        {
            // Reads a private instance field by name; with a wrong name GetField returns null and
            // the call throws.
            return (T)module.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(module);
        }

        private static int Solution(List<Rule> rules, BombComponent module)
        {
            // The first rule whose condition holds gives the answer, reading the rules top-down;
            // First throws if no rule matches.
            return rules.First(rule => rule.IsMet(module)).GetSolution(module);
        }

        [Fact]
        public void AFreeplayRoundWithANeedyHasTheAskedModulesTheTimerWidgetsAndStrikeIndicators()
        {
            Play(FreeplayMissionGenerator.FREEPLAY_MISSION_ID, new FreeplaySettings { ModuleCount = 5, Time = 300f, HasNeedy = true });

            // Five modules with a needy give four solvable modules plus the needy.
            Assert.Equal(4, bomb.GetSolvableComponentCount());
            Assert.Contains(bomb.BombComponents.Single(c => c is NeedyComponent).ComponentType, new[] { ComponentTypeEnum.NeedyKnob, ComponentTypeEnum.NeedyCapacitor });
            // Every anchor is filled: the timer, the modules and empty components; each module
            // takes its slot in its face's grid.
            Assert.Equal(12, bomb.BombComponents.Count);
            Assert.Equal(1, bomb.BombComponents.Count(c => c is TimerComponent));
            Assert.Equal(5, bomb.Faces.Sum(face => face.GetComponent<Selectable>().Children.Count(child => child != null)));
            Assert.InRange(bomb.GetTimer().TimeRemaining, 299f, 300f);

            List<Widget> widgets = bomb.WidgetManager.GetWidgets();
            Assert.Equal(6, widgets.Count);
            // The serial has five letters or digits, then a final digit.
            Assert.Matches("^[A-Z0-9]{5}[0-9]$", bomb.WidgetManager.GetBehavior<SerialNumber>().SerialNumberString);
            Assert.Equal(5, widgets.Count(widget => widget is PortWidget));

            // Freeplay's three strikes to lose show as two indicators on the timer's strike
            // indicator.
            Assert.Equal(3, bomb.NumStrikesToLose);
            Assert.Same(bomb.GetTimer().StrikeIndicator, bomb.StrikeIndicator);
            Assert.Equal(2, bomb.StrikeIndicator.NumIndicators);

            // The same round's bomb as a tabletop bomb lies flat, raised above the spawn point.
            GameplayState round = SceneManager.Instance.GameplayState;
            // The setting, spawn point and seed are the round's own, so the tabletop bomb differs
            // from the round's bomb only in its type.
            Bomb tabletop = Object.FindObjectOfType<BombGenerator>().CreateBomb(round.Mission.GeneratorSetting, round.Room.BombSpawnPosition, bomb.Seed, BombTypeEnum.Tabletop);
            Assert.Equal(round.Room.BombSpawnPosition.transform.position + new Vector3(0f, 0.15f, 0f), tabletop.transform.position);
            Assert.Equal(Quaternion.Euler(-90f, 0f, 0f), tabletop.transform.rotation);
        }

        [Fact]
        public void WiresPassOnTheWireTheRulesNameAndStrikeOnAnotherAndCuttingBothDefuses()
        {
            Play(3, ComponentTypeEnum.Wires, ComponentTypeEnum.Wires);
            foreach (WireSetComponent wires in bomb.BombComponents.OfType<WireSetComponent>())
            {
                int solution = RuleManager.Instance.WireRuleSet.GetSolutionIndex(wires);
                Selectable[] slots = wires.GetComponent<Selectable>().Children;
                Assert.Equal(wires.WireCount, slots.Count(slot => slot != null));

                // (solution + 1) % WireCount is always a different wire: with 4 wires and solution
                // 3 it presses wire 0. Each of the two modules takes one strike, hence 2 at the
                // end with 3 allowed.
                Press(slots[(solution + 1) % wires.WireCount]);
                Assert.False(wires.IsSolved);
                Press(slots[solution]);
                Assert.True(wires.IsSolved);
                Assert.True(wires.StatusLightParent.StatusLight.PassLight.activeSelf);
            }
            Assert.Equal(2, bomb.NumStrikes);
            Assert.True(bomb.IsSolved());
            Assert.False(bomb.HasDetonated);
        }

        [Fact]
        public void TheBigButtonIsTappedOrHeldUntilTheTimerShowsTheDigitForItsLight()
        {
            ButtonComponent module = Module<ButtonComponent>(ComponentTypeEnum.BigButton, ComponentTypeEnum.BigButton);
            ButtonRuleSet rules = RuleManager.Instance.ButtonRuleSet;
            Assert.Equal(module.ButtonInstruction.ToString().ToUpper(), module.button.Text.text);

            // The other way from the one the rules ask for.
            bool tap = Solution(rules.RuleList, module) == ButtonRuleSet.TAP;
            Selectable button = Hold(module.button);
            // Doing the opposite of the rule: a 1 s hold where a tap is wanted, or a 0.1 s tap
            // where a hold is wanted; either way it strikes.
            Run(tap ? 1f : 0.1f);
            button.OnInteractEnded();
            Assert.Equal(1, bomb.NumStrikes);

            tap = Solution(rules.RuleList, module) == ButtonRuleSet.TAP;
            Hold(module.button);
            // When a tap is wanted, the button is released straight away.
            if (!tap)
            {
                // After 0.6 s the button counts as held; the release then waits, up to 20 s, until
                // the formatted timer contains the digit the rule set gives for the indicator's
                // colour.
                Run(0.6f);
                Assert.True(module.IsHolding);
                string digit = rules.ReleaseDigits[module.IndicatorColor].ToString();
                Run(20f, () => TimerComponent.GetFormattedTime(bomb.GetTimer().TimeRemaining, false).Contains(digit));
            }
            button.OnInteractEnded();
            Assert.True(module.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void KeypadSymbolsArePressedInTheOrderOfTheirColumnAndTheLastStrikeExplodes()
        {
            Play(3, ComponentTypeEnum.Keypad, ComponentTypeEnum.Keypad);
            KeypadButton[][] inOrder = bomb.BombComponents.OfType<KeypadComponent>().Select(keypad =>
            {
                // The column is the precedence list that holds all of this keypad's symbols;
                // sorting the buttons by their index in it gives the press order.
                List<string> column = RuleManager.Instance.KeypadRuleSet.PrecedenceLists.First(list => keypad.buttons.All(button => list.Contains(button.GetText())));
                return keypad.buttons.OrderBy(button => column.IndexOf(button.GetText())).ToArray();
            }).ToArray();

            // A strike lights an indicator and speeds the timer up.
            Press(inOrder[0][1]);
            Assert.Equal(1, bomb.NumStrikes);
            Assert.False(inOrder[0][1].IsStayingDown);
            Assert.True(bomb.StrikeIndicator.ActiveStrikeIndicators[0].GetComponent<Renderer>().enabled);
            float remaining = bomb.GetTimer().TimeRemaining;
            Run(1f);
            // With one strike the timer runs at 1.25× speed: one second of play removes 1.25 s, to
            // two decimals.
            Assert.Equal(1.25f, remaining - bomb.GetTimer().TimeRemaining, 2);

            foreach (KeypadButton button in inOrder[0])
            {
                Press(button);
                Assert.True(button.IsStayingDown);
            }
            Assert.True(inOrder[0][0].GetComponentInParent<KeypadComponent>().IsSolved);

            // With one strike already taken, two wrong presses on the other keypad give strikes
            // two and three; the bomb holds after the first of them and explodes on the second.
            Press(inOrder[1][1]);
            Assert.False(bomb.HasDetonated);
            Press(inOrder[1][1]);
            Assert.Equal(3, bomb.NumStrikes);
            Assert.True(bomb.HasDetonated);
        }

        [Fact]
        public void SimonIsAnsweredStepByStepWithTheColoursTheSerialAndStrikesMapTo()
        {
            SimonComponent simon = Module<SimonComponent>(ComponentTypeEnum.Simon, ComponentTypeEnum.Simon);
            // The private sequence holds the colour index flashed at each stage.
            int[] flashes = Shown<int[]>(simon, "currentSequence");
            SerialNumber serial = bomb.WidgetManager.GetBehavior<SerialNumber>();
            // The map is looked up with the current strike count on every call, so answers after a
            // strike use the one-strike map.
            Func<int, SimonButton> answer = flash => simon.buttons[RuleManager.Instance.SimonRuleSet.GetSolutionMap(serial, bomb.NumStrikes)[flash]];

            Press(simon.buttons.First(button => button != answer(flashes[0])));
            Assert.Equal(1, bomb.NumStrikes);

            // Each round replays the sequence from the start through its newest flash: one press
            // in round 0, two in round 1, and so on.
            for (int round = 0; round < flashes.Length; round++)
            {
                Assert.False(simon.IsSolved);
                for (int step = 0; step <= round; step++)
                {
                    Press(answer(flashes[step]));
                }
            }
            Assert.True(simon.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void MemoryTakesFiveRightPressesAndAWrongOneStartsItOver()
        {
            MemoryComponent memory = Module<MemoryComponent>(ComponentTypeEnum.Memory, ComponentTypeEnum.Memory);
            // The answer is read from the rules for the current stage, so it is worked out again
            // before each press.
            Func<KeypadButton> answer = () => memory.Buttons[Solution(RuleManager.Instance.MemoryRuleSet.RulesDictionary[memory.CurrentStage], memory)];
            // 1.5 s lets the display come up before the first press; each 3.5 s wait covers the
            // change to the next stage.
            Run(1.5f);

            Press(answer());
            Run(3.5f);
            Assert.Equal(1, memory.CurrentStage);
            // A wrong press at stage 1 strikes and sends the module back to stage 0.
            Press(memory.Buttons.First(button => button != answer()));
            Run(3.5f);
            Assert.Equal(1, bomb.NumStrikes);
            Assert.Equal(0, memory.CurrentStage);

            // All NUM_STAGES stages answered in a row solve the module with no further strike.
            for (int stage = 0; stage < MemoryComponent.NUM_STAGES; stage++)
            {
                Assert.Equal(memory.DisplaySequence[stage].ToString(), memory.DisplayText.text);
                Press(answer());
                Run(3.5f);
            }
            Assert.True(memory.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void MorseTransmitsOnTheFrequencyOfTheBlinkedWord()
        {
            MorseCodeComponent morse = Module<MorseCodeComponent>(ComponentTypeEnum.Morse, ComponentTypeEnum.Morse);
            MorseCodeRuleSet rules = RuleManager.Instance.MorseCodeRuleSet;
            string word = Shown<string>(morse, "chosenWord");
            // The private chosen word is mapped back to its frequency key in WordDict; target is
            // that frequency's position in ValidFrequencies.
            int target = rules.ValidFrequencies.IndexOf(rules.WordDict.First(entry => entry.Value == word).Key);
            int current = 0;
            // Transmitting on a wrong frequency must strike, so if the word's frequency is the
            // first one, Up moves off it first.
            if (target == 0)
            {
                Press(morse.UpButton);
                current = 1;
            }
            Press(morse.TransmitButton);
            Assert.Equal(1, bomb.NumStrikes);

            // Up and Down each move one place along ValidFrequencies; the two loops step from the
            // current index to target.
            for (; current < target; current++)
            {
                Press(morse.UpButton);
            }
            for (; current > target; current--)
            {
                Press(morse.DownButton);
            }
            Assert.Equal(string.Format("3.{0} MHz", rules.ValidFrequencies[target]), morse.DisplayText.text);
            Press(morse.TransmitButton);
            Assert.True(morse.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void WireSequenceCutsTheWiresTheRulesNamePageByPage()
        {
            WireSequenceComponent module = Module<WireSequenceComponent>(ComponentTypeEnum.WireSequence, ComponentTypeEnum.WireSequence);
            WireSequenceRuleSet rules = RuleManager.Instance.WireSequenceRuleSet;
            WireSequencePage[] pages = module.PageAnchor.GetComponentsInChildren<WireSequencePage>(true);
            // Count of each wire colour seen so far across pages; the rules decide by colour, by
            // how many wires of that colour came before, and by the wire's slot.
            Dictionary<BombGame.WireColor, int> seen = new Dictionary<BombGame.WireColor, int>();
            Run(1.5f);

            for (int page = 0; page < WireSequenceRuleSetGenerator.NUM_PAGES; page++)
            {
                List<WireSequenceWire> toCut = new List<WireSequenceWire>();
                for (int i = 0; i < pages[page].Wires.Count; i++)
                {
                    WireSequenceWire wire = pages[page].Wires[i];
                    if (wire != null)
                    {
                        int number;
                        // TryGetValue leaves number at 0 for a colour not seen yet, so the first
                        // wire of each colour is occurrence 0.
                        seen.TryGetValue(wire.GetColor(), out number);
                        seen[wire.GetColor()] = number + 1;
                        // i % NUM_PER_PAGE gives the wire's slot within its page.
                        if (rules.ShouldBeSnipped(wire.GetColor(), number, i % WireSequenceRuleSetGenerator.NUM_PER_PAGE))
                        {
                            toCut.Add(wire);
                            Assert.Contains(wire.GetComponent<Selectable>(), module.GetComponent<Selectable>().Children);
                        }
                    }
                }
                // Only page 0 checks a strike: pressing Down while a cut is due strikes, and when
                // nothing is to be cut, cutting a wire to keep strikes instead.
                if (page == 0)
                {
                    // Going on with a wire left to cut strikes, and so does cutting one to keep.
                    WireSequenceWire keep = pages[0].Wires.FirstOrDefault(wire => wire != null && !toCut.Contains(wire));
                    if (toCut.Count > 0)
                    {
                        Press(module.DownButton);
                    }
                    else
                    {
                        Press(keep);
                    }
                    Assert.Equal(1, bomb.NumStrikes);
                }
                toCut.ForEach(Press);
                Press(module.DownButton);
                // 1.5 s lets the page change finish before the next page's wires are read.
                Run(1.5f);
            }
            Assert.True(module.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void TheMazeIsWalkedToTheGoalAndAWallStrikes()
        {
            InvisibleWallsComponent module = Module<InvisibleWallsComponent>(ComponentTypeEnum.Maze, ComponentTypeEnum.Maze);
            // What the screen shows: two identifier marks, the player and the goal.
            List<Vector2> marks = new List<Vector2>();
            Vector2 player = Vector2.zero, goal = Vector2.zero;
            // Scans the 6×6 grid of displayed cells for the identifier marks, the player light and
            // the goal.
            for (int x = 0; x < 6; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    InvisibleMazeCell cell = module.Cells[x][y];
                    if ((cell.Identifier1 != null && cell.Identifier1.activeSelf) || (cell.Identifier2 != null && cell.Identifier2.activeSelf))
                    {
                        marks.Add(new Vector2(x, y));
                    }
                    player = cell.PlayerIndicator.activeSelf ? new Vector2(x, y) : player;
                    goal = cell.Goal != null && cell.Goal.activeSelf ? new Vector2(x, y) : goal;
                }
            }
            Assert.Equal(2, marks.Count);
            // The maze whose identifier cells match both marks is the one the manual would pick.
            Maze maze = RuleManager.Instance.MazeRuleSet.GetMazes().First(m => marks.All(mark => m.GetCell((int)mark.x, (int)mark.y).IsIdentifier));

            // The arrows in ButtonDown's order: up, left, right, down.
            int[][] moves = { new[] { 0, -1 }, new[] { -1, 0 }, new[] { 1, 0 }, new[] { 0, 1 } };
            // Returns the neighbour in the arrow's direction, or null past the grid's 0–5 edges.
            Func<MazeCell, int, MazeCell> step = (cell, arrow) =>
            {
                int x = cell.X + moves[arrow][0], y = cell.Y + moves[arrow][1];
                return x < 0 || y < 0 || x > 5 || y > 5 ? null : maze.GetCell(x, y);
            };
            MazeCell start = maze.GetCell((int)player.x, (int)player.y), end = maze.GetCell((int)goal.x, (int)goal.y);
            // Index of the first arrow from the cell that meets a wall before an in-grid
            // neighbour, or -1 if there is none.
            Func<MazeCell, int> wall = cell => Enumerable.Range(0, 4).FirstOrDefault(arrow => step(cell, arrow) != null && MazeCell.WallBetween(cell, step(cell, arrow), false), -1);

            // The way from one cell to another, not through the goal, found backwards; null if none.
            List<int> Route(MazeCell from, MazeCell to)
            {
                // Breadth-first search: arrowInto records the arrow used to enter each cell, and
                // nothing is expanded from the goal, so routes never pass through it.
                Dictionary<MazeCell, int> arrowInto = new Dictionary<MazeCell, int> { { from, -1 } };
                Queue<MazeCell> open = new Queue<MazeCell>(new[] { from });
                while (open.Count > 0)
                {
                    MazeCell cell = open.Dequeue();
                    for (int arrow = 0; arrow < 4 && cell != end; arrow++)
                    {
                        MazeCell next = step(cell, arrow);
                        if (next != null && !arrowInto.ContainsKey(next) && !MazeCell.WallBetween(cell, next, false))
                        {
                            arrowInto[next] = arrow;
                            open.Enqueue(next);
                        }
                    }
                }
                // Null when the destination was never reached.
                List<int> path = arrowInto.ContainsKey(to) ? new List<int>() : null;
                // 3 - arrow is the opposite arrow (up 0 ↔ down 3, left 1 ↔ right 2), so stepping
                // back along it walks from the destination to the start, putting each arrow at the
                // front.
                for (MazeCell cell = to; path != null && cell != from; cell = step(cell, 3 - arrowInto[cell]))
                {
                    path.Insert(0, arrowInto[cell]);
                }
                return path;
            }

            // To the first cell with a wall beside it, into the wall, then on to the goal.
            MazeCell bump = Enumerable.Range(0, 36).Select(i => maze.GetCell(i % 6, i / 6)).First(cell => cell != end && wall(cell) >= 0 && Route(start, cell) != null);
            Route(start, bump).ForEach(arrow => Press(module.Buttons[arrow]));
            Press(module.Buttons[wall(bump)]);
            Assert.Equal(1, bomb.NumStrikes);
            // The wall shows on the cell's edge, inside it by half its thickness.
            Func<InvisibleMazeCell, string, Transform> child = (cell, name) => Enumerable.Range(0, cell.transform.childCount).Select(cell.transform.GetChild).First(shown => shown.name == name);
            Assert.InRange(child(module.Cells[bump.X][bump.Y], "Quad").localPosition.magnitude, 0.4f, 0.5f);
            foreach (int arrow in Route(bump, end))
            {
                Assert.False(module.IsSolved);
                Press(module.Buttons[arrow]);
            }
            Assert.True(module.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);

            // With hidden walls, a selected cell shows its hidden walls.
            InvisibleMazeCell hidden = module.Cells[0][0];
            hidden.Init(maze.GetCell(0, 0), 2, true);
            Run(0.1f);
            hidden.Select();
            Assert.True(child(hidden, "HiddenWalls").gameObject.activeSelf);
        }

        [Fact]
        public void TheNeedyKnobStrikesWhenItPointsWrongAtZeroAndPassesWhenRight()
        {
            NeedyKnobComponent knob = Module<NeedyKnobComponent>(ComponentTypeEnum.NeedyKnob, ComponentTypeEnum.Wires);
            // The needy activates 1 s into the round, so after 1.5 s it shows an LED
            // configuration.
            Run(1.5f);
            Assert.NotNull(knob.LEDConfiguration);
            Assert.Contains(knob.LEDs, led => led.PassLight.activeSelf);

            // Turns the knob until it points anywhere but the solution.
            while (knob.PointingKnob.CurrentRotation == RuleManager.Instance.NeedyKnobRuleSet.GetSolution(knob))
            {
                Press(knob.PointingKnob);
            }
            // Waiting 40.5 s lets the needy judge the wrong direction, which strikes once and
            // clears the LED configuration.
            Run(40.5f);
            Assert.Equal(1, bomb.NumStrikes);
            Assert.Null(knob.LEDConfiguration);

            // After the cooldown it asks again.
            Run(50f, () => knob.LEDConfiguration != null);
            BombGame.Direction solution = RuleManager.Instance.NeedyKnobRuleSet.GetSolution(knob);
            while (knob.PointingKnob.CurrentRotation != solution)
            {
                Press(knob.PointingKnob);
            }
            Run(40.5f);
            // passes holds only the knob, once: the first activation struck instead of passing.
            Assert.Equal(new BombComponent[] { knob }, passes);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void HoldingTheCapacitorLeverDischargesItAndAFullChargeStrikesOnce()
        {
            NeedyDischargeComponent capacitor = Module<NeedyDischargeComponent>(ComponentTypeEnum.NeedyCapacitor, ComponentTypeEnum.Wires);
            NeedyTimer timer = capacitor.GetComponentInChildren<NeedyTimer>();
            // The capacitor's timer is read after it has run for about ten seconds.
            Run(11f);
            float charged = timer.TimeRemaining;
            Assert.InRange(charged, 29f, 31f);

            // Holding the lever for 2 s must add more than 5 s to the remaining time, so
            // discharging outpaces the clock.
            Selectable lever = Hold(capacitor.DischargeButton);
            Run(2f);
            lever.OnInteractEnded();
            Assert.True(timer.TimeRemaining > charged + 5f);

            // Left alone, it runs out and strikes once; the broken capacitor then strikes no more
            // over the next 45 s.
            Run(41f);
            Assert.Equal(1, bomb.NumStrikes);
            Assert.False(capacitor.Capacitor.Intact());
            Run(45f);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void TheMusicPrototypePassesWhenStoppedOnTheRightNote()
        {
            MusicComponent music = Attach(ModulePrefabs.Music());
            // No tune is stopped on its first note.
            int tries = 0;
            // Each try starts the tune, waits 0.4 s longer than the last (0.1, 0.5, 0.9 …) and
            // stops it, reaching a later note each time; there are at most seven tries.
            for (; !music.IsSolved && tries < 7; tries++)
            {
                Press(music.buttons[0]);
                Run(0.4f * tries + 0.1f);
                Press(music.buttons[1]);
            }
            Assert.True(music.IsSolved);
            // The first stop struck, and so did each after it until the right note.
            Assert.NotEqual(0, bomb.NumStrikes);
            // Every try before the solving one struck, so the strike count is tries − 1.
            Assert.Equal(tries - 1, bomb.NumStrikes);
        }

        [Fact]
        public void TheOscilloscopePrototypePassesWhenTheWaveIsBackInPhase()
        {
            OscilloscopeComponent oscilloscope = Attach(ModulePrefabs.Oscilloscope());
            int oscilloscopePasses = 0;
            // A handler of the test's own counts the module's passes, next to the bomb's handler
            // that Attach hooked up.
            oscilloscope.OnPass += component =>
            {
                oscilloscopePasses++;
                return false;
            };
            Selectable screen = oscilloscope.Display.GetComponent<Selectable>();

            // The stick shifts the wave's phase; letting go of the button judges it.
            screen.HandleAnalog(4f, 0f);
            Press(screen);
            Assert.Equal(1, bomb.NumStrikes);
            screen.HandleAnalog(-4f, 0f);
            Press(screen);
            Assert.Equal(1, oscilloscopePasses);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void TheICPathPrototypeWantsEveryLiveWireCut()
        {
            ICPathComponent path = Attach(ModulePrefabs.ICPath());
            // The trace as the board shows it: the lit inputs, then each row of chips in turn.
            int trace = path.HotLights.Aggregate(0, (bits, light) => bits << 1 | (light.PassLight.activeSelf ? 1 : 0));
            // Rows are ordered by z, highest first, so the trace flows down the board; each row's
            // chips filter the previous row's bits, and their outputs are ORed together.
            foreach (IGrouping<float, ICChip> row in path.GetComponentsInChildren<ICChip>().GroupBy(chip => chip.transform.position.z).OrderByDescending(row => row.Key))
            {
                int input = trace;
                trace = row.Aggregate(0, (bits, chip) => bits | chip.FilterSequence(input, 7));
            }
            // Wire i reads bit 6 − i, so wire 0 takes the top bit of a seven-bit trace.
            List<SnippableWire> live = path.Wires.Where((wire, i) => (trace >> (6 - i) & 1) == 1).ToList();
            SnippableWire dead = path.Wires.Except(live).FirstOrDefault();
            Assert.NotEmpty(live);

            // A dead wire, if there is one, is cut first and must strike.
            if (dead != null)
            {
                Press(dead);
            }
            Assert.Equal(dead != null ? 1 : 0, bomb.NumStrikes);
            foreach (SnippableWire wire in live)
            {
                Assert.False(path.IsSolved);
                Press(wire);
            }
            Assert.True(path.IsSolved);
            Assert.Equal(dead != null ? 1 : 0, bomb.NumStrikes);
        }

        [Fact]
        public void TheRhythmPrototypeIsPlayedInTimeUpToThePartTheRulesSayToLeave()
        {
            RhythmHeavenComponent rhythm = Attach(ModulePrefabs.Rhythm());
            RhythmHeavenRuleSet rules = RuleManager.Instance.RhythmHeavenRuleSet;
            Renderer indicator = rhythm.Indicator.GetComponent<Renderer>();
            // counts[0] totals the counted parts, and counts[1..4] count each kind, with Wire in
            // slot 1.
            int[] counts = new int[5];
            bool struck = false;
            float last = 0f;
            for (int frame = 0; frame < 10000 && !rhythm.IsSolved; frame++)
            {
                RhythmSubComponent part = rhythm.SubComponents.CurrentSubComponent;
                // The bar stands still from a press until the next cycle.
                float value = indicator.material.mainTextureOffset.y;
                // A moving bar means the cycle is running; a value between 0.65 and 0.7 is treated
                // as the beat window.
                bool moving = value != last;
                last = value;
                if (part != null && part.Type == RhythmSubComponent.SubComponentType.StartButton && !part.Interacted)
                {
                    // A new run begins at the start button, so the counts reset with it.
                    counts = new int[5];
                    Press(part);
                }
                else if (part != null && !part.Interacted && moving && value > 0.65f && value < 0.7f)
                {
                    // Wire, fuse, switch and knob are counted, the warm-up buttons not.
                    int kind = part.Type - RhythmSubComponent.SubComponentType.Wire + 1;
                    int[] next = (int[])counts.Clone();
                    next[0] += kind > 0 ? 1 : 0;
                    next[Math.Max(kind, 0)] += kind > 0 ? 1 : 0;
                    // The rules are asked with the counts as they would stand after this part.
                    bool should = rules.ShouldInteract(next[0], next[1], next[2], next[3], next[4]);
                    if (should || !struck)
                    {
                        // The first run also acts on the part to leave, which strikes and resets.
                        struck |= !should;
                        counts = next;
                        Press(part);
                    }
                }
                // One frame per iteration, with at most 10000 iterations before the assertions.
                EngineLoop.Step(0.02f);
            }
            Assert.True(rhythm.IsSolved);
            Assert.Equal(1, bomb.NumStrikes);
        }

        [Fact]
        public void TheOtherPrototypesDoWhatTheirCodeGoesTo()
        {
            GasVentComponent gasVent = Attach(ModulePrefabs.GasVent());
            // The readout shows 20 while read button 1 is held and falls back to 0 after release.
            Selectable read = Hold(gasVent.ReadButtons[1]);
            Run(1.5f);
            Assert.Equal(20, gasVent.Readout.DisplayValue);
            read.OnInteractEnded();
            Run(1.5f);
            Assert.Equal(0, gasVent.Readout.DisplayValue);

            TestKeypad keypad = Attach(ModulePrefabs.TestKeypad());
            Assert.Equal(SymbolPool.Symbols[0], keypad.buttons[0].GetText());
            // Pressing button 2 changes button 0's symbol from pool symbol 0 to pool symbol 4,
            // with no strike.
            Press(keypad.buttons[2]);
            Assert.Equal(SymbolPool.Symbols[4], keypad.buttons[0].GetText());
            Assert.Equal(0, bomb.NumStrikes);
        }
    }
}
