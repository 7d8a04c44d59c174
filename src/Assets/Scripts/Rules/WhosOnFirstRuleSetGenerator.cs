/*
 * Builds a randomized Who's on First rule set. Each display word gets a random button position,
 * and each keypad word gets its own shuffled order of the word group it belongs to. Both tables
 * come from the rule set's static word lists and the inherited random source, and can then be
 * dumped to the debug log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Services;

namespace Assets.Scripts.Rules
{
    public class WhosOnFirstRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected static log4net.ILog Logger = log4net.LogManager.GetLogger("Rules.WhosOnFirst");

        public static readonly int NUM_BUTTONS = 6;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            WhosOnFirstRuleSet rules = new WhosOnFirstRuleSet();

            foreach (string word in WhosOnFirstRuleSet.DisplayWords)
            {
                // Next's upper bound is exclusive, so indices run from 0 to 5; a repeated display
                // word would make Add throw.
                rules.displayWordToButtonIndexMap.Add(word, rand.Next(0, NUM_BUTTONS));
            }
            foreach (List<string> keypads in WhosOnFirstRuleSet.KeypadWords)
            {
                foreach (string keypad in keypads)
                {
                    // Each word gets a separately shuffled copy, so words in one group get
                    // independent orders that include the word itself.
                    List<string> order = new List<string>(keypads);
                    order.Shuffle(rand);
                    rules.precedenceMap.Add(keypad, order);
                }
            }

            if (Logger.IsDebugEnabled)
            {
                string buttonsStr = String.Empty;
                foreach (KeyValuePair<string, int> buttonToKeyPair in rules.displayWordToButtonIndexMap)
                {
                    buttonsStr += buttonToKeyPair.Key + ":" + buttonToKeyPair.Value + ", ";
                }
                Logger.DebugFormat("Display Word to Button Index Map: {0}", buttonsStr);
                foreach (KeyValuePair<string, List<string>> precedencePair in rules.precedenceMap)
                {
                    Logger.DebugFormat("Precedence for \"{0}\": {1}", precedencePair.Key, String.Join(", ", precedencePair.Value.ToArray()));
                }
            }

            return rules;
        }
    }
}
