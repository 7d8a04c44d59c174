/*
 * Fills a ButtonRuleSet from rand. It draws three to five random conditions on the button's
 * colour, label or both, then adds a catch-all rule. CreateRule gives every rule tap or hold, and
 * each LED colour gets a release digit. Every value comes from rand in a fixed order, so adding,
 * removing or reordering a draw changes the rules that every seed produces.
 */
namespace Assets.Scripts.Rules
{
    using System;
    using System.Collections.Generic;
    using BombGame;

    /// <summary>
    /// Draws the big button rules: conditions on its colour and label, each saying tap or hold, and
    /// a release digit for every LED colour.
    /// </summary>
    public class ButtonRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new ButtonRuleSet();
            var colors = (ButtonColor[])Enum.GetValues(typeof(ButtonColor));
            var labels = (ButtonInstruction[])Enum.GetValues(typeof(ButtonInstruction));

            // Next(3, 6) excludes 6, so this gives 3, 4 or 5 conditional rules.
            int numRules = this.rand.Next(3, 6);
            for (int i = 0; i < numRules; i++)
            {
                ButtonColor color = colors[this.rand.Next(colors.Length)];
                ButtonInstruction label = labels[this.rand.Next(labels.Length)];
                // Case 0 tests colour only, case 1 tests label only and case 2 tests both. Colour
                // and label are drawn before the switch even when unused, which keeps three draws
                // per rule. Both are declared inside the loop, so each lambda keeps its own
                // values.
                switch (this.rand.Next(3))
                {
                    case 0:
                        rules.RuleList.Add(this.CreateRule(string.Format("the button is {0}", color.ToString().ToLower()), c => ((ButtonComponent)c).ButtonColor == color));
                        break;
                    case 1:
                        rules.RuleList.Add(this.CreateRule(string.Format("the button says \"{0}\"", label.ToString().ToUpper()), c => ((ButtonComponent)c).ButtonInstruction == label));
                        break;
                    default:
                        rules.RuleList.Add(this.CreateRule(string.Format("the button is {0} and says \"{1}\"", color.ToString().ToLower(), label.ToString().ToUpper()), c => ((ButtonComponent)c).ButtonColor == color && ((ButtonComponent)c).ButtonInstruction == label));
                        break;
                }
            }

            // This rule always holds and must stay last, so ExecuteRuleList never falls through to
            // -1 for this set.
            rules.RuleList.Add(this.CreateRule("none of the above apply", c => true));

            foreach (BigButtonLEDColor led in Enum.GetValues(typeof(BigButtonLEDColor)))
            {
                // Next(10) gives 0 to 9; ButtonReleased looks for this digit in the formatted
                // timer text.
                rules.ReleaseDigits.Add(led, this.rand.Next(10));
            }

            return rules;
        }

        protected Rule CreateRule(string queryText, Func<BombComponent, bool> query)
        {
            // Tap or hold with even chance. This draw also happens for the catch-all rule, so it
            // counts in the sequence.
            if (this.rand.Next(2) == 0)
            {
                return new Rule(queryText, query, "press and immediately release the button", c => ButtonRuleSet.TAP);
            }

            return new Rule(queryText, query, "hold the button and release it when the timer's minutes or seconds show the digit of the strip's colour", c => ButtonRuleSet.HOLD);
        }
    }
}
