/*
 * Builds the audio objects the game looks up: a MasterAudio root with one group per sound name,
 * and a MusicManager with a menu and a gameplay playlist controller. Both go through
 * GameHost.Prefab, so each is built inside EngineLoop.Prefabs() on first use, cached under its
 * key, and rebuilt only after an engine reset clears that cache. Playlists come from the Playlist
 * helper, which turns a list of song names into music settings.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// MasterAudio with the sound groups the code plays by name (and those ModSoundMap names for
    /// the mods' sound overrides), and the music manager with the playlists the music controllers
    /// name. No clips: the stand-in keeps state only. The buses the code mutes (Distraction,
    /// Normal) have no holder in the stand-in.
    /// </summary>
    public static class AudioPrefabs
    {
        /// <summary>
        /// Each name becomes a MasterAudioGroup child of the MasterAudio object, in this order,
        /// with one variation beneath it.
        /// </summary>
        private static readonly string[] SoundGroups =
        {
            "GameOver_Fanfare", "elevatorstart", "elevatording", "CorrectDigitalChime", "SlideProjector",
            "Stamp", "TypewriterKey", "briefcase_latch_close", "briefcase_latch_open",
            "capacitorpop", "dossieroptionpressed", "emergencyalarm", "lightswitch",
            "menubuttonpressed", "needy_activated", "needy_warning", "pageturnbinder",
            "press-in", "press-release", "snip", "strike", "switch", "titlemenupressed", "wiresequence",
            "bb-press-in", "bb-press-release", "alarm_clock_beep", "alarm_clock_snooze", "bomb_defused",
            "bomb_explode", "doublebeep", "doublebeep_1.25", "singlebeep", "light_buzz", "light_buzz_short",
            "selectiontick", "putdownfpd", "putdownbomb", "putdownmenu", "putdownbinder",
        };

        public static MasterAudio MasterAudio()
        {
            // Later calls return the cached object under "MasterAudio" rather than adding more
            // groups, until an engine reset empties the cache.
            return Prefab("MasterAudio", () =>
            {
                MasterAudio audio = Add<MasterAudio>(null, "MasterAudio");
                foreach (string name in SoundGroups)
                {
                    GameObject group = Add<MasterAudioGroup>(audio.gameObject, name).gameObject;
                    // The variation object is named after its group plus "_1", for example
                    // "snip_1", and carries both the AudioSource and the SoundGroupVariation.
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
                // The menu music controller sits on the same object as the four menu playlists it
                // plays from.
                manager.MusicController = menuPlaylists.gameObject.AddComponent<MusicController>();

                PlaylistController roundPlaylists = Add<PlaylistController>(manager.gameObject, "GameplayMusic");
                roundPlaylists.Playlists.Add(Playlist("Gameplay", "gameplay_1", "gameplay_2", "gameplay_3", "gameplay_last"));
                manager.GameplayMusicController = roundPlaylists.gameObject.AddComponent<GameplayMusicController>();
                // The settings entry names "Gameplay", the playlist added to the gameplay
                // controller above.
                manager.GameplayPlaylists.Add(new GameplayMusicController.GameplayPlaylistSettings("Gameplay", false, string.Empty, 0f, 0.25f));
                return manager;
            });
        }

        /// <summary>
        /// One MusicSetting per song name, in the order given: Playlist("Intro", "intro", "setup")
        /// holds two settings, and a name with no songs gives an empty list.
        /// </summary>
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
