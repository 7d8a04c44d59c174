/*
 * Lists six kinds of input control the code can tell apart.
 */
namespace Assets.Scripts.Input
{
    public enum ControlType
    {
        Gamepad, Gaze, Mouse, Motion, Touch, Daydream
    }
}
