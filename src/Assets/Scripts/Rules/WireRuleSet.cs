namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Rule set for the Wires module: one ordered rule list per wire count.
    /// </summary>
    public class WireRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// Maps the number of wires to its rules; the last rule of each list always applies.
        /// </summary>
        public Dictionary<int, List<Rule>> RulesDictionary;

        /// <summary>
        /// For serialization
        /// </summary>
        public WireRuleSet()
        {
            this.RulesDictionary = new Dictionary<int, List<Rule>>();
        }

        /// <summary>
        /// Index of the one wire to cut, from the wires left on the module.
        /// </summary>
        public int GetSolutionIndex(WireSetComponent component)
        {
            return this.ExecuteRuleList(component, this.RulesDictionary[component.WireCount]);
        }
    }
}
