/*
 * Picks sixteen of the frequencies 500, 505 up to 600, sorts them and pairs each with a word from
 * a shuffled copy of WORDS, so no word repeats. The frequencies are shuffled before the words in
 * rand's sequence, and this order must stay fixed for the rules to stay the same per seed.
 */
namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Draws the Morse frequencies (multiples of 5 from 500 to 600) and gives each a word from the
    /// pool.
    /// </summary>
    public class MorseCodeRuleSetGenerator : AbstractRuleSetGenerator
    {
        private const int NUM_FREQUENCIES = 16;

        /// <summary>
        /// Lower-case letters only: the module can blink nothing else.
        /// </summary>
        private static readonly string[] WORDS = {
            "amber", "basin", "cable", "delta", "ember", "flint", "gravel", "harbor", "ivory", "jolly",
            "kettle", "lemon", "maple", "nickel", "orbit", "pepper", "quartz", "ribbon", "signal", "timber",
            "umbra", "velvet", "walnut", "xenon", "yonder", "zephyr", "copper", "cobalt", "falcon", "magnet"
        };

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new MorseCodeRuleSet();

            var frequencies = new List<int>();
            // The inclusive bounds give (600 - 500) / 5 + 1 = 21 values. NUM_FREQUENCIES above 21
            // would make RemoveRange throw.
            for (int frequency = 500; frequency <= 600; frequency += 5)
            {
                frequencies.Add(frequency);
            }
            frequencies.Shuffle(this.rand);
            frequencies.RemoveRange(NUM_FREQUENCIES, frequencies.Count - NUM_FREQUENCIES);
            // The list is sorted after the cut so ValidFrequencies stays ascending, as the up and
            // down buttons step through it.
            frequencies.Sort();

            var words = new List<string>(WORDS);
            words.Shuffle(this.rand);

            for (int i = 0; i < frequencies.Count; i++)
            {
                rules.ValidFrequencies.Add(frequencies[i]);
                rules.WordDict.Add(frequencies[i], words[i]);
            }

            return rules;
        }
    }
}
