// Stand-in for UnityEngine.QualitySettings: the quality level and the settings src changes, kept as
// values.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level;

        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }
}
