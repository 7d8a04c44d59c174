// Stand-in for UnityEngine.Time: frame time that advances only when the host steps a frame
// (EngineLoop.Step), so tests can run time fast and the Host in real time. There is no time scale:
// realtimeSinceStartup and time both sum the frame times.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static double levelLoadTime;
        internal static float delta;
        internal static int frame;
        internal static bool inFixedStep;

        // Inside FixedUpdate this is the fixed step, as in the engine.
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : delta; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(now - levelLoadTime); }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)now; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float frameDelta)
        {
            frame++;
            delta = frameDelta;
            now += delta;
        }

        internal static void Reset()
        {
            now = levelLoadTime = 0;
            delta = 0f;
            frame = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
        }
    }
}
