namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Base of the rule set generators: each draws its rules only from rand, so the same seed gives
    /// the same rules.
    /// </summary>
    public abstract class AbstractRuleSetGenerator
    {
        protected System.Random rand;

        /// <summary>
        /// Seeds rand and builds the rule set.
        /// </summary>
        /// <param name="seed">Seed of the rules</param>
        /// <returns>Rule set</returns>
        public AbstractRuleSet GenerateRuleSet(int seed)
        {
            this.rand = new System.Random(seed);

            return this.CreateRules(seed == RuleManager.DEFAULT_SEED);
        }

        protected abstract AbstractRuleSet CreateRules(bool useDefault);
    }
}
