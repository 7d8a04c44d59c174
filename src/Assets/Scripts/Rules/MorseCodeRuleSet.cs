namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Rule set for the Morse module: the frequencies it can tune to, and the word paired with each.
    /// </summary>
    public class MorseCodeRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// In ascending order, as the up and down buttons step through them
        /// </summary>
        public List<int> ValidFrequencies;

        /// <summary>
        /// The word for every valid frequency
        /// </summary>
        public Dictionary<int, string> WordDict;

        /// <summary>
        /// For serialization
        /// </summary>
        public MorseCodeRuleSet()
        {
            this.ValidFrequencies = new List<int>();
            this.WordDict = new Dictionary<int, string>();
        }
    }
}
