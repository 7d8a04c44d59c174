// Stand-in for DarkTonic.MasterAudio's PlaylistController: a music player component holding its
// playlists. No sound device: it keeps the current playlist, the song playing (a song plays until
// another is played or the playlist stops), a queued song and the volume with its fades.
using System;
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

        private float playlistVolume = 1f;
        private float fadeTarget;
        private float fadeSpeed;
        private bool fading;

        public MasterAudio.Playlist CurrentPlaylist { get; private set; }

        public bool HasPlaylist
        {
            get { return CurrentPlaylist != null; }
        }

        /// <summary>
        /// For the host and tests: the song playing, or null when stopped.
        /// </summary>
        public MusicSetting CurrentSong { get; private set; }

        /// <summary>
        /// For the host and tests: the song QueuePlaylistClip put next, or null.
        /// </summary>
        public MusicSetting QueuedSong { get; private set; }

        /// <summary>
        /// Setting it ends a running fade.
        /// </summary>
        public float PlaylistVolume
        {
            get { return playlistVolume; }
            set
            {
                playlistVolume = value;
                fading = false;
            }
        }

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
                CurrentSong = playlist.MusicSettings[0];
            }
        }

        public void PlaySong(MusicSetting setting, AudioPlayType playType)
        {
            CurrentSong = setting;
            QueuedSong = null;
        }

        /// <summary>
        /// Plays the queued song, or else the song after the current one in the playlist (the first
        /// when none plays), wrapping round at the end.
        /// </summary>
        public void PlayNextSong()
        {
            if (QueuedSong != null)
            {
                PlaySong(QueuedSong, AudioPlayType.PlayNow);
            }
            else if (CurrentPlaylist != null && CurrentPlaylist.MusicSettings.Count > 0)
            {
                int next = (CurrentPlaylist.MusicSettings.IndexOf(CurrentSong) + 1) % CurrentPlaylist.MusicSettings.Count;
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
            if (CurrentSong == null)
            {
                if (startPlaylistIfNotStarted)
                {
                    PlaySong(song, AudioPlayType.PlayNow);
                }
            }
            else
            {
                QueuedSong = song;
            }
        }

        public void StopPlaylist()
        {
            CurrentSong = null;
            QueuedSong = null;
        }

        /// <summary>
        /// Moves the volume to the target at an even rate over the fade time.
        /// </summary>
        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            if (fadeTime <= 0f)
            {
                PlaylistVolume = targetVolume;
                return;
            }
            fadeTarget = targetVolume;
            fadeSpeed = Math.Abs(targetVolume - playlistVolume) / fadeTime;
            fading = true;
        }

        protected void Update()
        {
            if (fading)
            {
                float step = fadeSpeed * Time.deltaTime;
                if (Math.Abs(fadeTarget - playlistVolume) <= step)
                {
                    playlistVolume = fadeTarget;
                    fading = false;
                }
                else
                {
                    playlistVolume += Math.Sign(fadeTarget - playlistVolume) * step;
                }
            }
        }
    }
}
