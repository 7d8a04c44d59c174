// Stand-in for DarkTonic.MasterAudio's SoundGroupVariation: one playable sound of a group, with its
// AudioSource, which plays from the variation's play until stopped, or until its clip's length has
// passed when it has a clip and does not loop.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class SoundGroupVariation : MonoBehaviour
    {
        private AudioSource varAudio;
        private float startedAt;

        public AudioSource VarAudio
        {
            get
            {
                if (varAudio == null)
                {
                    varAudio = GetComponent<AudioSource>();
                    if (varAudio == null)
                    {
                        varAudio = gameObject.AddComponent<AudioSource>();
                    }
                }
                return varAudio;
            }
        }

        internal void Play()
        {
            VarAudio.Play();
            startedAt = Time.time;
        }

        /// <summary>
        /// Stops at once; the flag changes nothing, as there is no fade to skip.
        /// </summary>
        public void Stop(bool immediate = false)
        {
            VarAudio.Stop();
        }

        protected void Update()
        {
            AudioClip clip = VarAudio.clip;
            if (VarAudio.isPlaying && clip != null && !VarAudio.loop && Time.time - startedAt >= clip.length)
            {
                VarAudio.Stop();
            }
        }
    }
}
