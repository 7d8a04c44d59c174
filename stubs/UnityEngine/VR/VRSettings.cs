// Stand-in for UnityEngine.VR.VRSettings: there is no headset, so VR is never enabled; the settings
// src writes are kept.
namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled
        {
            get { return false; }
        }

        public static bool showDeviceView { get; set; }
        public static float renderScale { get; set; } = 1f;
    }
}
