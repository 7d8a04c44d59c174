namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using BombGame;

    /// <summary>
    /// Rule set for the big button: the rule list says whether to tap or hold it; a held button is
    /// released when the minutes or seconds of the timer show the digit its LED colour names.
    /// </summary>
    public class ButtonRuleSet : AbstractRuleSet
    {
        public const int TAP = 0;
        public const int HOLD = 1;

        /// <summary>
        /// Rules giving TAP or HOLD; the last rule always applies.
        /// </summary>
        public List<Rule> RuleList;

        /// <summary>
        /// Digit the timer must show on release, per LED colour of a held button
        /// </summary>
        public Dictionary<BigButtonLEDColor, int> ReleaseDigits;

        /// <summary>
        /// For serialization
        /// </summary>
        public ButtonRuleSet()
        {
            this.RuleList = new List<Rule>();
            this.ReleaseDigits = new Dictionary<BigButtonLEDColor, int>();
        }

        /// <summary>
        /// Whether the release just made solves the module.
        /// </summary>
        public bool ButtonReleased(ButtonComponent component)
        {
            if (this.ExecuteRuleList(component, this.RuleList) == TAP)
            {
                return !component.IsHolding;
            }

            if (!component.IsHolding)
            {
                return false;
            }

            string time = TimerComponent.GetFormattedTime(component.Bomb.GetTimer().TimeRemaining, false);

            return time.Contains(this.ReleaseDigits[component.IndicatorColor].ToString());
        }
    }
}
