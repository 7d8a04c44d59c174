namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using BombGame;

    /// <summary>
    /// Draws, for every wire of every colour, a non-empty set of targets at which it is cut.
    /// </summary>
    public class WireSequenceRuleSetGenerator : AbstractRuleSetGenerator
    {
        /// <summary>
        /// Pages of wires, each a stage of the module
        /// </summary>
        public static readonly int NUM_PAGES = 4;

        /// <summary>
        /// Wire slots and targets on a page
        /// </summary>
        public static readonly int NUM_PER_PAGE = 3;

        /// <summary>
        /// Red, blue and black
        /// </summary>
        public static readonly int NUM_COLOURS = 3;

        /// <summary>
        /// The module keeps NumWiresPerColour + 1 wires and adds NUM_PER_PAGE * BLANK_PAGE_COUNT
        /// blanks, which must fill NUM_PAGES * NUM_PER_PAGE slots.
        /// </summary>
        public static int NumWiresPerColour = 8;

        public static readonly int BLANK_PAGE_COUNT = 1;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new WireSequenceRuleSet();

            foreach (WireColor color in new WireColor[] { WireColor.red, WireColor.blue, WireColor.black })
            {
                var perNumber = new List<List<int>>();
                for (int number = 0; number < NumWiresPerColour; number++)
                {
                    int mask = this.rand.Next(1, 1 << NUM_PER_PAGE);
                    var targets = new List<int>();
                    for (int to = 0; to < NUM_PER_PAGE; to++)
                    {
                        if ((mask & (1 << to)) != 0)
                        {
                            targets.Add(to);
                        }
                    }
                    perNumber.Add(targets);
                }
                rules.CutTargets.Add(color, perNumber);
            }

            return rules;
        }
    }
}
