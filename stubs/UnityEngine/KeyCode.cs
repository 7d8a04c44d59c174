// Stand-in for UnityEngine.KeyCode: the keys src reads, the keys the host maps typed words to, the
// keypad keys InControl's key bindings name, and the two mouse buttons src reads. The digits and the
// mouse buttons stay in order: the host and Input count on from Alpha0 and Mouse0.
namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace,
        Return,
        Escape,
        Space,
        Minus,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Equals,
        T,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadMinus,
        KeypadPlus,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        F1,
        LeftControl,
        Mouse0, Mouse1,
    }
}
