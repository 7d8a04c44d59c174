namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Draws the serial query of Simon and a shuffled colour map for each strike count on either side
    /// of it.
    /// </summary>
    public class SimonRuleSetGenerator : AbstractRuleSetGenerator
    {
        private const int NUM_BUTTONS = 4;

        private const int NUM_STRIKE_CASES = 3;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new SimonRuleSet();
            rules.AskVowel = this.rand.Next(2) == 0;

            for (int strikes = 0; strikes < NUM_STRIKE_CASES; strikes++)
            {
                rules.MapsIfQueryHolds.Add(this.CreateMap());
                rules.MapsOtherwise.Add(this.CreateMap());
            }

            return rules;
        }

        protected int[] CreateMap()
        {
            var map = new List<int>();
            for (int i = 0; i < NUM_BUTTONS; i++)
            {
                map.Add(i);
            }
            map.Shuffle(this.rand);

            return map.ToArray();
        }
    }
}
