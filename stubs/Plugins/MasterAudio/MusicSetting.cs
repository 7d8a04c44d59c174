// Stand-in for DarkTonic.MasterAudio's MusicSetting: one song of a playlist.
using System;

namespace DarkTonic.MasterAudio
{
    [Serializable]
    public class MusicSetting
    {
        public string songName;
    }
}
