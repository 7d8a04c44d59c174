using UnityEngine;

/// <summary>
/// Plays a tune, one frequency per NoteDuration seconds, or holds a single frequency until stopped.
/// Nothing is heard; the generator keeps what is sounding.
/// </summary>
public class ToneGenerator : MonoBehaviour
{
	public float NoteDuration = 0.4f;

	protected float[] tune;

	protected float tuneStartTime;

	protected bool holdingFrequency;

	protected float volume = 1f;

	public void PlayTune(float[] frequencies)
	{
		tune = frequencies;
		tuneStartTime = Time.time;
		holdingFrequency = false;
	}

	public void PlayFrequency(float frequency)
	{
		tune = new float[] { frequency };
		holdingFrequency = true;
	}

	public void StopTune()
	{
		tune = null;
		holdingFrequency = false;
	}

	public bool IsPlaying()
	{
		return tune != null && (holdingFrequency || GetTuneIndex() < tune.Length);
	}

	/// <summary>
	/// The index of the note sounding now.
	/// </summary>
	public int GetTuneIndex()
	{
		return holdingFrequency ? 0 : (int)((Time.time - tuneStartTime) / NoteDuration);
	}

	public void SetVolume(float newVolume)
	{
		volume = newVolume;
	}
}
