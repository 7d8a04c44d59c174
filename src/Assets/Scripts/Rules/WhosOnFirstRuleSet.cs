namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Rule set for Who's on First: the display word names the button to read; that button's word
    /// gives the order in which to look for the word to press.
    /// </summary>
    public class WhosOnFirstRuleSet : AbstractRuleSet
    {
        public static IEnumerable<string> DisplayWords = new List<string> {
            "FOUR", "FOR", "FORE", "TWO", "TOO", "TO", "EIGHT", "ATE", "KNIGHT", "NIGHT", "HOLE",
            "WHOLE", "PAIR", "PEAR", "BEAR", "BARE", "FLOUR", "FLOWER", "MAIL", "MALE", "TAIL", "TALE",
            "SEA", "SEE", "C"
        };

        /// <summary>
        /// Groups of button words; a word belongs to one group only.
        /// </summary>
        public static IEnumerable<List<string>> KeypadWords = new List<List<string>> {
            new List<string> { "HERE", "HEAR", "HAIR", "HARE", "HIGHER", "HIRE", "HEIR", "AIR", "ERR", "ERE" },
            new List<string> { "WAY", "WEIGH", "WHEY", "WADE", "WEIGHED", "WAIVE", "WAVE", "WATT", "WAIL", "WHALE" }
        };

        public Dictionary<string, int> displayWordToButtonIndexMap;

        public Dictionary<string, List<string>> precedenceMap;

        /// <summary>
        /// For serialization
        /// </summary>
        public WhosOnFirstRuleSet()
        {
            this.displayWordToButtonIndexMap = new Dictionary<string, int>();
            this.precedenceMap = new Dictionary<string, List<string>>();
        }
    }
}
