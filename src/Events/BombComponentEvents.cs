/*
 * Static delegate fields through which bomb components announce wire cuts, strikes, passes, button
 * releases and keypad presses to any subscribers.
 */
namespace Events
{
    public class BombComponentEvents
    {
        public delegate void WireSnippedEvent(BombComponent component, BombGame.WireColor color);
        /// <summary>
        /// Static and null until something subscribes, so a raiser must check for null; subscribers
        /// stay attached until they are removed.
        /// </summary>
        public static WireSnippedEvent OnWireSnipped;

        public delegate void ComponentStrikeEvent(BombComponent component, bool finalStrike);
        public static ComponentStrikeEvent OnComponentStrike;

        public delegate void ComponentPassEvent(BombComponent component, bool finalPass);
        public static ComponentPassEvent OnComponentPass;

        public delegate void ButtonComponentReleasedEvent(ButtonComponent component, bool held);
        public static ButtonComponentReleasedEvent OnButtonComponentReleased;

        public delegate void KeypadButtonPushedEvent(KeypadComponent component, KeypadButton button);
        public static KeypadButtonPushedEvent OnKeypadButtonPushed;
    }
}
