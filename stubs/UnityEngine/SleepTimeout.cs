// Stand-in for UnityEngine.SleepTimeout: the screen-sleep constant given to Screen.sleepTimeout.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
