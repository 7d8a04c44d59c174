namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using Assets.Scripts.Components.VennWire;

    /// <summary>
    /// Rule set for complicated wires: an instruction for each of the 16 wire states.
    /// </summary>
    public class VennWireRuleSet : AbstractRuleSet
    {
        public Dictionary<VennWireState, CutInstruction> RuleDict;

        /// <summary>
        /// For serialization
        /// </summary>
        public VennWireRuleSet()
        {
            this.RuleDict = new Dictionary<VennWireState, CutInstruction>();
        }
    }
}
