namespace Assets.Scripts.Rules
{
    using System;
    using Assets.Scripts.Components.VennWire;

    /// <summary>
    /// Draws an instruction for each of the 16 combinations of red, blue, star and LED.
    /// </summary>
    public class VennWireRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new VennWireRuleSet();
            var instructions = (CutInstruction[])Enum.GetValues(typeof(CutInstruction));

            for (int i = 0; i < 16; i++)
            {
                var state = new VennWireState((i & 1) != 0, (i & 2) != 0, (i & 4) != 0, (i & 8) != 0);
                rules.RuleDict.Add(state, instructions[this.rand.Next(instructions.Length)]);
            }

            return rules;
        }
    }
}
