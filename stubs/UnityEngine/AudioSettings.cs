// Stand-in for UnityEngine.AudioSettings: the audio clock. With no audio device, dspTime follows the
// engine's real time, which advances as the host steps frames.
namespace UnityEngine
{
    public static class AudioSettings
    {
        public static double dspTime
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
