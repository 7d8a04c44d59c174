using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front for the menu music (MusicController) and the round music (GameplayMusicController). Kept
/// across scene loads; the most recently awakened instance is the one Instance points to.
/// </summary>
public class MusicManager : MonoBehaviour
{
	public static MusicManager Instance { get; protected set; }

	public MusicController MusicController;
	public GameplayMusicController GameplayMusicController;

	/// <summary>
	/// Each round plays one of these, picked at random.
	/// </summary>
	public List<GameplayMusicController.GameplayPlaylistSettings> GameplayPlaylists = new List<GameplayMusicController.GameplayPlaylistSettings>();

	protected bool isGameplayMusicPlaying;

	protected void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The controller is given a copy, because it clears the stinger of the settings it plays.
	/// </summary>
	public void LoadRandomGameplayMusic()
	{
		if (GameplayPlaylists.Count > 0)
		{
			GameplayMusicController.GameplayPlaylistSettings settings = GameplayPlaylists[Random.Range(0, GameplayPlaylists.Count)];
			GameplayMusicController.ChangeSettings(new GameplayMusicController.GameplayPlaylistSettings(settings.PlaylistName, settings.useCrossfade, settings.StingerName, settings.StingerTime, settings.MaxVolume));
		}
	}

	/// <summary>
	/// Does nothing until LoadRandomGameplayMusic has chosen a playlist.
	/// </summary>
	public void PlayGameplayMusic()
	{
		if (!string.IsNullOrEmpty(GameplayMusicController.Settings.PlaylistName))
		{
			MusicController.StopPlaylist();
			GameplayMusicController.PlayMusic();
			isGameplayMusicPlaying = true;
		}
	}

	public void PlayIntroMusic()
	{
		StopMusic();
		MusicController.PlayIntroMusic();
	}

	public void PlaySetupMusic()
	{
		StopGameplayMusic();
		MusicController.PlaySetupMusic();
	}

	public void PlayPostGameMusic(bool success)
	{
		StopGameplayMusic();
		if (success)
		{
			MusicController.PlayPostGameWinMusic();
		}
		else
		{
			MusicController.PlayPostGameLoseMusic();
		}
	}

	public void StopMusic()
	{
		StopGameplayMusic();
		MusicController.StopPlaylist();
	}

	/// <summary>
	/// Fades whichever music is playing: the round's while it plays, the menu music otherwise.
	/// </summary>
	public void FadeToVolume(float targetVolume, float fadeTime)
	{
		if (isGameplayMusicPlaying)
		{
			GameplayMusicController.FadeToVolume(targetVolume, fadeTime);
		}
		else
		{
			MusicController.FadeToVolume(targetVolume, fadeTime);
		}
	}

	public void SetVolume(float level, bool updateVolume)
	{
		MusicController.SetVolume(level, updateVolume);
		GameplayMusicController.SetVolume(level, updateVolume);
	}

	protected void StopGameplayMusic()
	{
		if (isGameplayMusicPlaying)
		{
			GameplayMusicController.StopMusic();
			isGameplayMusicPlaying = false;
		}
	}
}
