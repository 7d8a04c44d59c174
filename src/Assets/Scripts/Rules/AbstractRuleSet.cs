namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Base of the rule sets
    /// </summary>
    public abstract class AbstractRuleSet
    {
        /// <summary>
        /// Runs the rules in order and returns the solution of the first one whose query holds.
        /// </summary>
        /// <returns>The solution, or -1 when no rule applies</returns>
        protected int ExecuteRuleList(BombComponent component, List<Rule> rules)
        {
            foreach (Rule rule in rules)
            {
                if (rule.IsMet(component))
                {
                    return rule.GetSolution(component);
                }
            }

            return -1;
        }
    }
}
