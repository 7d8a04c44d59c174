// Stand-in for UnityEngine.TextureFormat: the pixel formats src asks Texture2D for.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24,
        ARGB32,
        RGBA32
    }
}
