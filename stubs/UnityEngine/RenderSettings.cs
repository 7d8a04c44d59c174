// Stand-in for UnityEngine.RenderSettings: the scene's ambient light, fog and skybox, kept as values.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static AmbientMode ambientMode { get; set; }
        public static bool fog { get; set; }
        public static Material skybox { get; set; }
    }
}
