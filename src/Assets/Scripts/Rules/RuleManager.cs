/*
 * Holds one rule set per module and builds them all from a single seed in Initialize. Instance
 * creates the manager on first use and seeds it with DEFAULT_SEED. Calling Initialize again with
 * another seed replaces every set. The shown generators draw from a fresh System.Random that
 * GenerateRuleSet seeds, so their sets do not depend on the order they are built in.
 * GenerateRuleSet also passes seed == DEFAULT_SEED to CreateRules as its useDefault flag.
 */
namespace Assets.Scripts.Rules
{
    using log4net;

    /// <summary>
    /// Holds the rule set of every module, all drawn from one seed. The instance is created on first
    /// access with the default rules.
    /// </summary>
    public class RuleManager
    {
        /// <summary>
        /// The seed of the rules the manual describes
        /// </summary>
        public const int DEFAULT_SEED = 1;

        protected static RuleManager instance;

        protected static readonly ILog logger = LogManager.GetLogger(typeof(RuleManager));

        public static RuleManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RuleManager();
                    // Initialize runs before the getter returns, so the first caller gets filled
                    // rule sets rather than nulls.
                    instance.Initialize(DEFAULT_SEED);
                }

                return instance;
            }
        }

        /// <summary>
        /// The setters are protected, so outside code changes the rules only through Initialize.
        /// </summary>
        public WireRuleSet WireRuleSet { get; protected set; }
        public ButtonRuleSet ButtonRuleSet { get; protected set; }
        public KeypadRuleSet KeypadRuleSet { get; protected set; }
        public MemoryRuleSet MemoryRuleSet { get; protected set; }
        public MazeRuleSet MazeRuleSet { get; protected set; }
        public SimonRuleSet SimonRuleSet { get; protected set; }
        public MorseCodeRuleSet MorseCodeRuleSet { get; protected set; }
        public NeedyKnobRuleSet NeedyKnobRuleSet { get; protected set; }
        public WireSequenceRuleSet WireSequenceRuleSet { get; protected set; }
        public RhythmHeavenRuleSet RhythmHeavenRuleSet { get; protected set; }
        public WhosOnFirstRuleSet WhosOnFirstRuleSet { get; protected set; }
        public VennWireRuleSet VennWireRuleSet { get; protected set; }

        /// <summary>
        /// Builds every rule set from the seed.
        /// </summary>
        public void Initialize(int seed)
        {
            logger.InfoFormat("Generating rules with seed {0}", seed);
            // Each cast relies on the matching generator's CreateRules returning that exact type.
            // A wrong pairing throws InvalidCastException here, before any later set is built.
            this.WireRuleSet = (WireRuleSet)new WireRuleSetGenerator().GenerateRuleSet(seed);
            this.ButtonRuleSet = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(seed);
            this.KeypadRuleSet = (KeypadRuleSet)new KeypadRuleSetGenerator().GenerateRuleSet(seed);
            this.MemoryRuleSet = (MemoryRuleSet)new MemoryRuleSetGenerator().GenerateRuleSet(seed);
            this.MazeRuleSet = (MazeRuleSet)new MazeRuleSetGenerator().GenerateRuleSet(seed);
            this.SimonRuleSet = (SimonRuleSet)new SimonRuleSetGenerator().GenerateRuleSet(seed);
            this.MorseCodeRuleSet = (MorseCodeRuleSet)new MorseCodeRuleSetGenerator().GenerateRuleSet(seed);
            this.NeedyKnobRuleSet = (NeedyKnobRuleSet)new NeedyKnobRuleSetGenerator().GenerateRuleSet(seed);
            this.WireSequenceRuleSet = (WireSequenceRuleSet)new WireSequenceRuleSetGenerator().GenerateRuleSet(seed);
            this.RhythmHeavenRuleSet = (RhythmHeavenRuleSet)new RhythmHeavenRuleSetGenerator().GenerateRuleSet(seed);
            this.WhosOnFirstRuleSet = (WhosOnFirstRuleSet)new WhosOnFirstRuleSetGenerator().GenerateRuleSet(seed);
            this.VennWireRuleSet = (VennWireRuleSet)new VennWireRuleSetGenerator().GenerateRuleSet(seed);
        }
    }
}
