// Stand-in for DarkTonic.MasterAudio's MasterAudioGroup: one sound group, a child of the MasterAudio
// object, named as the game plays it; its SoundGroupVariation children are the sounds it can play.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudioGroup : MonoBehaviour
    {
        internal bool removed;

        /// <summary>
        /// Plays the named variation, or else the first one not playing, or else the first one again.
        /// </summary>
        internal SoundGroupVariation Play(string variationName)
        {
            SoundGroupVariation chosen = null;
            foreach (SoundGroupVariation variation in GetComponentsInChildren<SoundGroupVariation>(true))
            {
                if (variationName != null ? variation.name == variationName : !variation.VarAudio.isPlaying)
                {
                    chosen = variation;
                    break;
                }
                if (chosen == null && variationName == null)
                {
                    chosen = variation;
                }
            }
            if (chosen != null)
            {
                chosen.Play();
            }
            return chosen;
        }
    }
}
