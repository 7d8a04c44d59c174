// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: hold the clip and settings src
// sets and whether a source was told to play; there is no audio device.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds (set by whoever makes the clip; no sound data is loaded).</summary>
        public float length { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [field: SerializeField]
        public AudioClip clip { get; set; }
        [field: SerializeField]
        public bool playOnAwake { get; set; } = true;
        [field: SerializeField]
        public bool loop { get; set; }
        [field: SerializeField]
        public float dopplerLevel { get; set; } = 1f;

        /// <summary>True from Play (or a delayed or scheduled play) until Stop.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
        }

        public void PlayScheduled(double time)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
