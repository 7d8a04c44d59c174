// Stand-in for InControl's InputControlType (gamepad controls) and Key (keyboard keys) enums: the
// values the game binds and reads.
namespace InControl
{
    /// <summary>
    /// Unlike InControl's larger enums, only these members exist here, so their numeric values
    /// differ.
    /// </summary>
    public enum InputControlType
    {
        None,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        LeftBumper,
        RightBumper,
        Action1,
        Action2,
        Action3,
        Action4,
        Back,
        Start,
        Select,
        Options,
        Command,
        TouchPadTap,
        TouchPadXAxis,
        TouchPadYAxis
    }

    public enum Key
    {
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        Space,
        Return,
        Backspace,
        Equals,
        PadPlus,
        Minus,
        PadMinus,
        T,
        F1
    }
}
