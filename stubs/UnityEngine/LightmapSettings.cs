// Stand-in for UnityEngine.LightmapSettings, LightmapData, LightmapsMode and LightProbes: the baked
// lighting the scene uses, kept as plain values (nothing is lit).
namespace UnityEngine
{
    public enum LightmapsMode
    {
        NonDirectional
    }

    public sealed class LightProbes : Object
    {
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
        public static LightmapsMode lightmapsMode { get; set; }
    }
}
