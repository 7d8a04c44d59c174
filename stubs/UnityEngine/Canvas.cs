// Stand-in for UnityEngine.Canvas and UnityEngine.GUILayer: components src only finds or reaches the
// GameObject of; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class GUILayer : Behaviour
    {
    }
}
