/*
 * For each stage and each display digit 1 to 4, adds a rule that matches that digit on the current
 * stage's display; CreateSolution draws the rule's answer. Rules are added in digit order, so
 * within a stage's list the rule for display n sits at index n-1.
 */
namespace Assets.Scripts.Rules
{
    using System;

    /// <summary>
    /// Draws the Memory rules: for every stage and every display digit, which button to press.
    /// Later stages may refer back to the position or label pressed in an earlier stage.
    /// </summary>
    public class MemoryRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new MemoryRuleSet();

            for (int stage = 0; stage < MemoryComponent.NUM_STAGES; stage++)
            {
                for (int digit = 1; digit <= 4; digit++)
                {
                    // The string is copied per iteration because every lambda shares the for-loop
                    // variable digit, which reads 5 once the loop ends.
                    string display = digit.ToString();
                    rules.RulesDictionary[stage].Add(this.CreateSolution(stage, string.Format("the display is {0}", digit), c => ((MemoryComponent)c).DisplaySequence[((MemoryComponent)c).CurrentStage].ToString() == display));
                }
            }

            return rules;
        }

        protected Rule CreateSolution(int stage, string queryText, Func<BombComponent, bool> query)
        {
            // Stage 1 has nothing earlier to refer to.
            int kind = this.rand.Next(stage == 0 ? 2 : 4);
            // Kinds 0 and 1 draw a position or label index from 0 to 3. Kinds 2 and 3 draw an
            // earlier stage number from 1 to stage. For example, stage index 2 with kind 3 gives
            // value 1 or 2.
            int value = kind < 2 ? this.rand.Next(4) : this.rand.Next(stage) + 1;
            switch (kind)
            {
                case 0:
                    return new Rule(queryText, query, string.Format("press the button in the {0} position", WireRuleSetGenerator.ORDINALS[value]), c => value);
                case 1:
                    // Labels run from 1 to 4, hence value + 1 in both the text and the lookup.
                    return new Rule(queryText, query, string.Format("press the button labeled \"{0}\"", value + 1), c => ((MemoryComponent)c).GetIndexOfButtonLabelled(value + 1));
                case 2:
                    return new Rule(queryText, query, string.Format("press the button in the same position as you pressed in stage {0}", value), c => ((MemoryComponent)c).GetIndexOfButtonPressedInStage(value));
                default:
                    return new Rule(queryText, query, string.Format("press the button with the same label you pressed in stage {0}", value), c => ((MemoryComponent)c).GetIndexOfButtonWithSameLabelPressedInStage(value));
            }
        }
    }
}
