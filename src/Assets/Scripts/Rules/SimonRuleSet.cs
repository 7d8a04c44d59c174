namespace Assets.Scripts.Rules
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Rule set for Simon: which button answers each flash, by one serial number query and the
    /// number of strikes.
    /// </summary>
    public class SimonRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// True: the query is "the serial number contains a vowel"; false: "its last digit is even".
        /// </summary>
        public bool AskVowel;

        /// <summary>
        /// Maps for 0, 1, 2 or more strikes when the query holds
        /// </summary>
        public List<int[]> MapsIfQueryHolds;

        /// <summary>
        /// Maps for 0, 1, 2 or more strikes otherwise, also when the bomb has no serial number
        /// </summary>
        public List<int[]> MapsOtherwise;

        /// <summary>
        /// For serialization
        /// </summary>
        public SimonRuleSet()
        {
            this.MapsIfQueryHolds = new List<int[]>();
            this.MapsOtherwise = new List<int[]>();
        }

        /// <summary>
        /// The map from flashed button index to the index of the button to press.
        /// </summary>
        public int[] GetSolutionMap(SerialNumber sn, int numStrikes)
        {
            bool holds = sn != null && (this.AskVowel ? sn.ContainsVowel() : sn.IsLastDigitEven());
            List<int[]> maps = holds ? this.MapsIfQueryHolds : this.MapsOtherwise;

            return maps[Math.Min(numStrikes, maps.Count - 1)];
        }
    }
}
