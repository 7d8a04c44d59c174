namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using System.Linq;
    using BombGame;

    /// <summary>
    /// Rule set for the Needy Knob: the LED patterns the module shows, and the direction each one asks
    /// for (relative to the knob's "up" label).
    /// </summary>
    public class NeedyKnobRuleSet : AbstractRuleSet
    {
        public List<bool[]> LEDConfigurations;

        /// <summary>
        /// The direction for the pattern at the same index of LEDConfigurations
        /// </summary>
        public List<Direction> Solutions;

        /// <summary>
        /// For serialization
        /// </summary>
        public NeedyKnobRuleSet()
        {
            this.LEDConfigurations = new List<bool[]>();
            this.Solutions = new List<Direction>();
        }

        /// <summary>
        /// The direction the knob must point to when the timer runs out; None when the module shows
        /// no known pattern.
        /// </summary>
        public Direction GetSolution(NeedyKnobComponent component)
        {
            for (int i = 0; component.LEDConfiguration != null && i < this.LEDConfigurations.Count; i++)
            {
                if (this.LEDConfigurations[i].SequenceEqual(component.LEDConfiguration))
                {
                    return this.Solutions[i];
                }
            }

            return Direction.None;
        }
    }
}
