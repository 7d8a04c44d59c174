// Stand-in for DarkTonic.MasterAudio's PlaylistController: a music player component holding its
// playlists. No sound device: it keeps the current playlist, the song playing (a song plays until
// another is played or the playlist stops), a queued song and the volume, which a fade sets at once.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        public enum AudioPlayType
        {
            PlayNow
        }

        public List<MasterAudio.Playlist> Playlists = new List<MasterAudio.Playlist>();

        private MusicSetting currentSong;
        private MusicSetting queuedSong;

        public MasterAudio.Playlist CurrentPlaylist { get; private set; }

        public bool HasPlaylist
        {
            get { return CurrentPlaylist != null; }
        }

        public float PlaylistVolume { get; set; } = 1f;

        /// <summary>
        /// Switches to the named playlist (an unknown name changes nothing), stopping the song playing,
        /// and plays its first song if asked to.
        /// </summary>
        public void ChangePlaylist(string playlistName, bool playFirstClip)
        {
            MasterAudio.Playlist playlist = Playlists.Find(p => p.playlistName == playlistName);
            if (playlist == null)
            {
                return;
            }
            CurrentPlaylist = playlist;
            StopPlaylist();
            if (playFirstClip && playlist.MusicSettings.Count > 0)
            {
                currentSong = playlist.MusicSettings[0];
            }
        }

        public void PlaySong(MusicSetting setting, AudioPlayType playType)
        {
            currentSong = setting;
            queuedSong = null;
        }

        /// <summary>
        /// Plays the queued song, or else the song after the current one in the playlist (the first
        /// when none plays), wrapping round at the end.
        /// </summary>
        public void PlayNextSong()
        {
            if (queuedSong != null)
            {
                PlaySong(queuedSong, AudioPlayType.PlayNow);
            }
            else if (CurrentPlaylist != null && CurrentPlaylist.MusicSettings.Count > 0)
            {
                int next = (CurrentPlaylist.MusicSettings.IndexOf(currentSong) + 1) % CurrentPlaylist.MusicSettings.Count;
                PlaySong(CurrentPlaylist.MusicSettings[next], AudioPlayType.PlayNow);
            }
        }

        /// <summary>
        /// Queues the current playlist's song of that name to follow the song playing; when nothing
        /// plays it starts at once if asked to.
        /// </summary>
        public void QueuePlaylistClip(string clipName, bool startPlaylistIfNotStarted)
        {
            MusicSetting song = CurrentPlaylist == null ? null : CurrentPlaylist.MusicSettings.Find(s => s.songName == clipName);
            if (song == null)
            {
                return;
            }
            if (currentSong == null)
            {
                if (startPlaylistIfNotStarted)
                {
                    PlaySong(song, AudioPlayType.PlayNow);
                }
            }
            else
            {
                queuedSong = song;
            }
        }

        public void StopPlaylist()
        {
            currentSong = null;
            queuedSong = null;
        }

        /// <summary>
        /// With no sound to fade, the volume is the target at once.
        /// </summary>
        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            PlaylistVolume = targetVolume;
        }
    }
}
