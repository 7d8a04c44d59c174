namespace Assets.Scripts.Rules
{
    using log4net;
    using System.Collections.Generic;

    /// <summary>
    /// Rule set for Memory module
    /// </summary>
    public class MemoryRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// Dictionary that maps stage # to rule set
        /// </summary>
        public Dictionary<int, List<Rule>> RulesDictionary;

        /// <summary>
        /// For serialization
        /// </summary>
        public MemoryRuleSet()
        {
            this.RulesDictionary = new Dictionary<int, List<Rule>>();

            // Creates an empty list for every stage 0..NUM_STAGES-1, so lookups by CurrentStage in
            // that range never miss a key.
            for (var i = 0; i < MemoryComponent.NUM_STAGES; i++) {
                this.RulesDictionary.Add(i, new List<Rule>());
            }
        }

        protected static readonly ILog logger = LogManager.GetLogger("Rules.Memory");

        public override string ToString()
        {
            string str = string.Empty;

            foreach (var pair in this.RulesDictionary)
            {
                // Keys are zero-based, while headings are one-based: key 0 prints "Stage 1".
                str += string.Format("<h4>Stage {0}:</h4>\n", pair.Key + 1);

                str += "<p>\n";

                for (int i = 0; i < pair.Value.Count; i++)
                {
                    Rule rule = pair.Value[i];

                    // Rules are printed in list order, one per line.
                    str += string.Format("If {0}, {1}.<br />\n", rule.GetQueryString(), rule.GetSolutionString());
                }

                str += "</p>\n";

                str += "\n\n";
            }

            return str;
        }

        /// <summary>
        /// Performs logic for when the keypad is pressed.
        /// </summary>
        /// <param name="component">Memory component</param>
        /// <param name="index">The index of the button that was pressed</param>
        public bool ButtonPushed(MemoryComponent component, int index)
        {
            var rules = RulesDictionary[component.CurrentStage];
            var number = this.ExecuteRuleList(component, rules);

            // The rule result is compared directly against the pressed button's index.
            if (index == number)
            {
                component.HandleCorrectEntry();
            }
            else
            {
                component.HandleIncorrectEntry();
            }

            // Always returns false, whether the entry was correct or not.
            return false;
        }
    }
}
