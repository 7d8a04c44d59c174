// Stand-in for DarkTonic.MasterAudio's DynamicSoundGroup and DynamicGroupVariation: the components a
// sound group is described with before MasterAudio.CreateNewSoundGroup makes it.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class DynamicSoundGroup : MonoBehaviour
    {
        public List<DynamicGroupVariation> groupVariations = new List<DynamicGroupVariation>();
        public int voiceLimitCount;
    }

    public class DynamicGroupVariation : MonoBehaviour
    {
        public int weight;
    }
}
