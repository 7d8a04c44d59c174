/*
 * Picks gameplay music from the round clock: PlayMusic loads Settings.PlaylistName and starts its
 * first song, then Update turns the fraction of time left into a playlist index, switches to the
 * last song under 30 seconds and fires a one-shot stinger shortly before that. Volume is MaxVolume
 * times a level stored by SetVolume, and that level starts at zero.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(PlaylistController))]
public class GameplayMusicController : MonoBehaviour
{
	private PlaylistController controller;
	public GameplayPlaylistSettings Settings;
	
	private int songIndex = 0;
    private int totalSongs = 0;
	private bool isPlaying = false;
	private int playlistLength;
	private float volumeLevel;

	public class GameplayPlaylistSettings
	{
		public bool useCrossfade = false;
		public string StingerName;
		public float StingerTime;
		public float MaxVolume;
		public string PlaylistName;
		
		public GameplayPlaylistSettings(string PlaylistName, bool useCrossfade, string StingerName, float StingerTime, float MaxVolume)
		{
			this.useCrossfade = useCrossfade;
			this.StingerName = StingerName;
			this.StingerTime = StingerTime;
			this.MaxVolume = MaxVolume;
			this.PlaylistName = PlaylistName;
		}
	}
	
	private void Awake()
	{
		this.isPlaying = false;
		controller = gameObject.GetComponent<PlaylistController>();

		// An empty PlaylistName makes Update return at once, so nothing happens until
		// ChangeSettings supplies a real playlist.
		Settings = new GameplayPlaylistSettings(string.Empty, false, string.Empty, 0f, 0.25f);
	}
	
	public void ChangeSettings(GameplayPlaylistSettings settings)
	{
		Settings = settings;
	}
	
	private void ChooseNextSong(string songName)
	{
		if (isPlaying && songIndex != playlistLength - 1)
		{
			float timeRemaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
			float totalRoundTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();
			int temp = (int)(playlistLength - (timeRemaining/totalRoundTime) * (playlistLength - 1));
			temp = Mathf.Clamp(temp, 0, playlistLength - 2);
			songIndex = temp;

			controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex], PlaylistController.AudioPlayType.PlayNow);
		}
	}
	
	PlaySoundResult stingerResult;
	
	private void Update()
	{		
		if (Settings.PlaylistName == string.Empty || SceneManager.Instance == null 
            || SceneManager.Instance.GameplayState == null)
		{
			return;
		}
		
		// The stinger fires once the clock drops below 30 seconds plus the adjusted StingerTime;
		// nulling StingerName stops it from firing again on later frames.
		if (this.isPlaying && Settings.StingerName != null && Settings.StingerName != string.Empty && SceneManager.Instance.GameplayState.GetTimeRemaining()  < 30f + SceneManager.Instance.GameplayState.AdjustTime(Settings.StingerTime))
		{
			stingerResult = MasterAudio.PlaySound3DAtTransform(Settings.StingerName, base.transform);
			Settings.StingerName = null;
		}
		
		if (this.isPlaying && SceneManager.Instance.GameplayState.GetTimeRemaining() < 30f)
		{
			// The last playlist entry is kept for the final 30 seconds, and the index check stops
			// it from being restarted every frame.
			if(songIndex != playlistLength - 1)
			{
				songIndex = playlistLength - 1;
				controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex], PlaylistController.AudioPlayType.PlayNow);
			}
		}
		else if (Settings.useCrossfade && this.isPlaying)
		{
			float timeRemaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
			float totalRoundTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();
			// Crossfade mode spreads the round over the whole playlist: with 4 songs and 75% of
			// the time left, 4 - 0.75 * 4 = 1, so song 1 plays. The clamp keeps the index within
			// 0..3.
			int temp = (int)(playlistLength - (timeRemaining/totalRoundTime) * playlistLength);
			temp = Mathf.Clamp(temp, 0, playlistLength - 1);
			if (songIndex != temp)
			{
				songIndex = temp;

				controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex], PlaylistController.AudioPlayType.PlayNow);
			}
		}
		else if (this.isPlaying && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.Bomb != null)
		{

	        float timeRemaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
            float totalRoundTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();

            // Only the first playlistLength - 1 songs are used here, leaving the last for the
            // final stretch: with 4 songs and half the time left, (int)(4 - 0.5 * 3) = 2. At full
            // time the result is 1, so index 1 is queued right after PlayMusic starts index 0.
            int temp = (int)(playlistLength - (timeRemaining / totalRoundTime) * (playlistLength - 1));
            temp = Mathf.Clamp(temp, 0, playlistLength - 2);

		    if (songIndex != temp)
		    {
		        songIndex = temp;

		        controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[songIndex].songName, true);
            }
        }	
	}
	
	public void PlayMusic()
	{
		controller.ChangePlaylist(Settings.PlaylistName, true);
		controller.PlaySong(controller.CurrentPlaylist.MusicSettings[0], PlaylistController.AudioPlayType.PlayNow);
		// playlistLength is read once here; Update's index math depends on it and only runs after
		// isPlaying is set next.
		playlistLength = controller.CurrentPlaylist.MusicSettings.Count;
		isPlaying = true;
	}
	
	public void StopMusic()
	{
		isPlaying = false;
		controller.StopPlaylist();
		
		if (stingerResult != null && stingerResult.ActingVariation != null)
		{
			stingerResult.ActingVariation.Stop();
		}
	}
	
	public void FadeToVolume(float targetVolume, float fadeTime)
	{
		// targetVolume is a fraction of the player's level: 1.0 with MaxVolume 0.25 and level 0.8
		// fades to 0.2.
		controller.FadeToVolume(targetVolume*Settings.MaxVolume * volumeLevel, fadeTime);
	}
	
	public void SetVolume(float level, bool updateVolume)
	{
		volumeLevel = level;
		if(updateVolume)
		{
			controller.PlaylistVolume = Settings.MaxVolume * volumeLevel;
		}
	}
}
