// Stand-in for UnityEngine.Screen: a fixed 1920x1080 screen, which is also the one resolution offered.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static Resolution[] resolutions
        {
            get { return new[] { new Resolution { width = width, height = height } }; }
        }

        public static int sleepTimeout { get; set; }
    }
}
