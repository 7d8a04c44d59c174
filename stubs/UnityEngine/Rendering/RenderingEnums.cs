// Stand-in for UnityEngine.Rendering.AmbientMode and ShadowCastingMode: lighting settings kept as values.
namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Flat
    }

    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
