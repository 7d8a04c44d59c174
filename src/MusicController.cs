/*
 * Switches the front-end playlists (title, intro, setup, post-game win and lose, or any named one)
 * on the attached PlaylistController. Volume is scaled by MaxVolume times a player level stored by
 * SetVolume. Setup music is the second song of the Intro playlist.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

[RequireComponent(typeof(PlaylistController))]
public class MusicController : MonoBehaviour
{
	public float MaxVolume = 0.25f;
	
	private PlaylistController playlistController;
	public bool ShouldFade = false;
	
	private float volumeLevel;
	
	public void PlayTitleMusic()
	{
		this.playlistController.ChangePlaylist("Title", true);
	}
	
	public void PlayIntroMusic()
	{
		this.playlistController.ChangePlaylist("Intro", true);
		this.playlistController.PlaySong(this.playlistController.CurrentPlaylist.MusicSettings[0], PlaylistController.AudioPlayType.PlayNow);
	}
	
	public void PlaySetupMusic()
	{
		// The Intro playlist is loaded only when it is not already current, so it is not reloaded;
		// the index 1 song below needs Intro to hold at least two songs.
		if (!this.playlistController.HasPlaylist || this.playlistController.CurrentPlaylist.playlistName != "Intro")
		{
			this.playlistController.ChangePlaylist("Intro", true);
		}

		this.playlistController.PlaySong(this.playlistController.CurrentPlaylist.MusicSettings[1], PlaylistController.AudioPlayType.PlayNow);
	}

	public void PlayPlaylist(string playlistName)
	{
		this.playlistController.StopPlaylist();
		this.playlistController.ChangePlaylist(playlistName,false);
		this.playlistController.PlayNextSong();
	}

	public void PlayPostGameWinMusic()
	{
		this.playlistController.ChangePlaylist("PostGameWin", true);
		this.playlistController.PlaySong(this.playlistController.CurrentPlaylist.MusicSettings[0], PlaylistController.AudioPlayType.PlayNow);
	}
	
	public void PlayPostGameLoseMusic()
	{
		this.playlistController.ChangePlaylist("PostGameLose", true);
		this.playlistController.PlaySong(this.playlistController.CurrentPlaylist.MusicSettings[0], PlaylistController.AudioPlayType.PlayNow);
	}
	
	public void FadeToVolume(float targetVolume, float fadeTime)
	{
		if (ShouldFade)
		{
			// No fade happens while ShouldFade is false. The target is targetVolume times
			// MaxVolume times the stored level, for example 1 * 0.25 * 0.5 = 0.125.
			this.playlistController.FadeToVolume(targetVolume*MaxVolume * volumeLevel, fadeTime);
		}
	}
	
	private void Awake()
	{
		this.playlistController = GetComponent<PlaylistController>();
		
		this.ShouldFade = true;
	}

	public void StopPlaylist()
	{
		this.playlistController.StopPlaylist();
	}
	
	public void SetVolume(float level, bool updateVolume)
	{
		volumeLevel = level;
		if(updateVolume)
		{
			this.playlistController.PlaylistVolume = MaxVolume * volumeLevel;
		}
	}
}
