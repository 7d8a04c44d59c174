namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Rule set for the rhythm module: act on every part, except the DontCutNumber-th part once a
    /// kind's Threshold has been reached.
    /// </summary>
    public class RhythmHeavenRuleSet : AbstractRuleSet
    {
        public int WireThreshold;
        public int WireDontCutNumber;
        public int FuseThreshold;
        public int FuseDontCutNumber;
        public int SwitchThreshold;
        public int SwitchDontCutNumber;
        public int KnobThreshold;
        public int KnobDontCutNumber;

        /// <summary>
        /// Whether the part just acted on should have been, given the counts including it.
        /// </summary>
        public bool ShouldInteract(int total, int wire, int fuse, int @switch, int knob)
        {
            return !(wire >= this.WireThreshold && total >= this.WireDontCutNumber)
                && !(fuse >= this.FuseThreshold && total >= this.FuseDontCutNumber)
                && !(@switch >= this.SwitchThreshold && total >= this.SwitchDontCutNumber)
                && !(knob >= this.KnobThreshold && total >= this.KnobDontCutNumber);
        }
    }
}
