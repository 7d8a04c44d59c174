// Stand-in for DarkTonic.MasterAudio's PlaySoundResult: what a play returns when the sound played.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        internal PlaySoundResult(SoundGroupVariation actingVariation)
        {
            ActingVariation = actingVariation;
        }

        public SoundGroupVariation ActingVariation { get; private set; }
    }
}
