namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using BombGame;

    /// <summary>
    /// Rule set for Wire Sequence: for the n-th wire of each colour, the targets at which it must
    /// be cut.
    /// </summary>
    public class WireSequenceRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// Per colour, indexed by the wire's number within its colour
        /// </summary>
        public Dictionary<WireColor, List<List<int>>> CutTargets;

        /// <summary>
        /// For serialization
        /// </summary>
        public WireSequenceRuleSet()
        {
            this.CutTargets = new Dictionary<WireColor, List<List<int>>>();
        }

        /// <summary>
        /// Whether wire number (0-based, counted per colour) of this colour must be cut when it goes
        /// to target to; wires outside the table are never cut.
        /// </summary>
        public bool ShouldBeSnipped(WireColor color, int number, int to)
        {
            List<List<int>> targets;

            return this.CutTargets.TryGetValue(color, out targets) && number >= 0 && number < targets.Count && targets[number].Contains(to);
        }
    }
}
