using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// MasterAudio with the sound groups the code plays by name, and the music manager with the
    /// playlists the music controllers name. No clips: the stand-in keeps state only.
    /// </summary>
    public static class AudioPrefabs
    {
        public static readonly string[] SoundGroups =
        {
            "GameOver_Fanfare", "elevatorstart", "elevatording",
        };

        public static MasterAudio MasterAudio()
        {
            return Prefab("MasterAudio", () =>
            {
                MasterAudio audio = Add<MasterAudio>(null, "MasterAudio");
                foreach (string name in SoundGroups)
                {
                    GameObject group = Add<MasterAudioGroup>(audio.gameObject, name).gameObject;
                    Add<AudioSource>(group, name + "_1").gameObject.AddComponent<SoundGroupVariation>();
                }
                return audio;
            });
        }

        public static MusicManager MusicManager()
        {
            return Prefab("MusicManager", () =>
            {
                MusicManager manager = Add<MusicManager>(null, "MusicManager");
                PlaylistController menuPlaylists = Add<PlaylistController>(manager.gameObject, "MenuMusic");
                menuPlaylists.Playlists.Add(Playlist("Title", "title"));
                menuPlaylists.Playlists.Add(Playlist("Intro", "intro", "setup"));
                menuPlaylists.Playlists.Add(Playlist("PostGameWin", "win"));
                menuPlaylists.Playlists.Add(Playlist("PostGameLose", "lose"));
                manager.MusicController = menuPlaylists.gameObject.AddComponent<MusicController>();

                PlaylistController roundPlaylists = Add<PlaylistController>(manager.gameObject, "GameplayMusic");
                roundPlaylists.Playlists.Add(Playlist("Gameplay", "gameplay_1", "gameplay_2", "gameplay_3", "gameplay_last"));
                manager.GameplayMusicController = roundPlaylists.gameObject.AddComponent<GameplayMusicController>();
                manager.GameplayPlaylists.Add(new GameplayMusicController.GameplayPlaylistSettings("Gameplay", false, string.Empty, 0f, 0.25f));
                return manager;
            });
        }

        private static MasterAudio.Playlist Playlist(string name, params string[] songs)
        {
            MasterAudio.Playlist playlist = new MasterAudio.Playlist();
            playlist.playlistName = name;
            foreach (string song in songs)
            {
                MusicSetting setting = new MusicSetting();
                setting.songName = song;
                playlist.MusicSettings.Add(setting);
            }
            return playlist;
        }
    }
}
