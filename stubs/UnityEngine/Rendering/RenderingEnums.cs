// Stand-in for UnityEngine.Rendering.AmbientMode and ShadowCastingMode: lighting settings kept as values.
namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Flat = 3
    }

    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
