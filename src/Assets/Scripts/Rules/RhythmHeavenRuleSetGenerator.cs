namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Draws a threshold per kind of part, and a DontCutNumber that leaves at least one and at most
    /// as many other parts as the module can show without reaching their own thresholds.
    /// </summary>
    public class RhythmHeavenRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new RhythmHeavenRuleSet();
            int[] thresholds = new int[4];
            for (int i = 0; i < thresholds.Length; i++)
            {
                thresholds[i] = this.rand.Next(2, 5);
            }

            int[] dontCut = new int[4];
            for (int i = 0; i < thresholds.Length; i++)
            {
                int others = 0;
                for (int j = 0; j < thresholds.Length; j++)
                {
                    if (j != i)
                    {
                        others += thresholds[j] - 1;
                    }
                }
                dontCut[i] = thresholds[i] + this.rand.Next(1, others + 1);
            }

            rules.WireThreshold = thresholds[0];
            rules.WireDontCutNumber = dontCut[0];
            rules.FuseThreshold = thresholds[1];
            rules.FuseDontCutNumber = dontCut[1];
            rules.SwitchThreshold = thresholds[2];
            rules.SwitchDontCutNumber = dontCut[2];
            rules.KnobThreshold = thresholds[3];
            rules.KnobDontCutNumber = dontCut[3];

            return rules;
        }
    }
}
