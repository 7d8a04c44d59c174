/*
 * Gives each of the four directions two twelve-LED on/off patterns. Any pattern equal to one
 * already stored is redrawn, so all eight are distinct and GetSolution's first match is the only
 * one. Patterns and directions are appended together, which keeps their indices aligned.
 */
namespace Assets.Scripts.Rules
{
    using System.Linq;
    using BombGame;

    /// <summary>
    /// Draws distinct LED patterns, a few for each direction.
    /// </summary>
    public class NeedyKnobRuleSetGenerator : AbstractRuleSetGenerator
    {
        /// <summary>
        /// Length of every pattern: the module needs at least this many LEDs.
        /// </summary>
        public static readonly int NUM_LEDS = 12;

        private const int PATTERNS_PER_DIRECTION = 2;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new NeedyKnobRuleSet();
            var directions = new Direction[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

            foreach (Direction direction in directions)
            {
                for (int i = 0; i < PATTERNS_PER_DIRECTION; i++)
                {
                    // Each pattern gets a new array because stored entries are references; reusing
                    // one array would make every stored pattern the same object.
                    bool[] pattern = new bool[NUM_LEDS];
                    do
                    {
                        for (int led = 0; led < NUM_LEDS; led++)
                        {
                            pattern[led] = this.rand.Next(2) == 0;
                        }
                    }
                    while (rules.LEDConfigurations.Exists(p => p.SequenceEqual(pattern)));

                    rules.LEDConfigurations.Add(pattern);
                    rules.Solutions.Add(direction);
                }
            }

            return rules;
        }
    }
}
