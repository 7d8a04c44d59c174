/*
 * Builds a WireRuleSet holding one rule list per wire count from MIN_WIRES to MAX_WIRES. Each list
 * gets two to four drawn rules on random colours, then a catch-all rule. CreateRule draws the
 * condition, and CreateColorRule or CreatePositionRule draws which wire to cut.
 */
namespace Assets.Scripts.Rules
{
    using System;
    using System.Collections.Generic;
    using BombGame;

    /// <summary>
    /// Draws the Wires rules: for each wire count a few conditions on the wire colours, each naming
    /// a wire that exists whenever its condition holds, then a rule for all other cases.
    /// </summary>
    public class WireRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly string[] ORDINALS = { "first", "second", "third", "fourth", "fifth", "sixth" };

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new WireRuleSet();
            var colors = (WireColor[])Enum.GetValues(typeof(WireColor));

            for (int count = WireSetComponent.MIN_WIRES; count <= WireSetComponent.MAX_WIRES; count++)
            {
                var list = new List<Rule>();
                // Next's upper bound is exclusive, so each list gets 2, 3 or 4 drawn rules.
                int numRules = this.rand.Next(2, 5);
                for (int i = 0; i < numRules; i++)
                {
                    list.Add(this.CreateRule(count, colors[this.rand.Next(colors.Length)]));
                }

                // Added last with a query that is always true, so every wire count has a rule that
                // applies.
                list.Add(this.CreatePositionRule(count, "none of the above apply", c => true));
                rules.RulesDictionary.Add(count, list);
            }

            return rules;
        }

        /// <summary>
        /// A condition on one colour; when it ensures a wire of that colour, the solution may name it.
        /// </summary>
        protected Rule CreateRule(int count, WireColor color)
        {
            switch (this.rand.Next(4))
            {
                // When this condition holds, no wire of the colour exists, so the cut must name a
                // position and not that colour.
                case 0:
                    return this.CreatePositionRule(count, string.Format("there are no {0} wires", color), c => ((WireSetComponent)c).GetColorCount(color) == 0);
                case 1:
                    return this.CreateColorRule(count, color, string.Format("there is exactly one {0} wire", color), c => ((WireSetComponent)c).GetColorCount(color) == 1);
                case 2:
                    return this.CreateColorRule(count, color, string.Format("there is more than one {0} wire", color), c => ((WireSetComponent)c).GetColorCount(color) > 1);
                default:
                    // count is a parameter here, so this lambda keeps its own value instead of the
                    // loop variable in CreateRules, which every closure made in that loop would
                    // share.
                    return this.CreateColorRule(count, color, string.Format("the last wire is {0}", color), c => ((WireSetComponent)c).GetColorOfWireIndex(count - 1) == color);
            }
        }

        /// <summary>
        /// Only called when the condition ensures that a wire of color exists. The cut is a
        /// position, the first wire of that colour or the last wire of that colour, each drawn with
        /// chance one third.
        /// </summary>
        protected Rule CreateColorRule(int count, WireColor color, string queryText, Func<BombComponent, bool> query)
        {
            if (this.rand.Next(3) == 0)
            {
                return this.CreatePositionRule(count, queryText, query);
            }

            if (this.rand.Next(2) == 0)
            {
                return new Rule(queryText, query, string.Format("cut the first {0} wire", color), c => ((WireSetComponent)c).GetFirstIndexOfColor(color));
            }

            return new Rule(queryText, query, string.Format("cut the last {0} wire", color), c => ((WireSetComponent)c).GetLastIndexOfColor(color));
        }

        protected Rule CreatePositionRule(int count, string queryText, Func<BombComponent, bool> query)
        {
            // index runs from 0 to count, and the extra value count means the last wire, index
            // count - 1. For count 3, a draw of 3 cuts index 2 and a draw of 1 cuts the second
            // wire. ORDINALS needs an entry for each index below MAX_WIRES.
            int index = this.rand.Next(count + 1);
            if (index == count)
            {
                return new Rule(queryText, query, "cut the last wire", c => count - 1);
            }

            return new Rule(queryText, query, string.Format("cut the {0} wire", ORDINALS[index]), c => index);
        }
    }
}
