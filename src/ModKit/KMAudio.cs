using System;
using UnityEngine;

/// <summary>
/// Mod-kit sound player; ModAudio sets the handlers.
/// </summary>
public class KMAudio : MonoBehaviour
{
	/// <summary>
	/// A sound that is playing; StopSound stops it.
	/// </summary>
	public class KMAudioRef
	{
		public Action StopSound;
	}

	public delegate void PlaySoundAtTransformHandler(string name, Transform transform);
	public delegate void PlayGameSoundAtTransformHandler(KMSoundOverride.SoundEffect sound, Transform transform);
	public delegate KMAudioRef PlaySoundAtTransformWithRefHandler(string name, Transform transform, bool loop);
	public delegate KMAudioRef PlayGameSoundAtTransformWithRefHandler(KMSoundOverride.SoundEffect sound, Transform transform);

	public PlaySoundAtTransformHandler HandlePlaySoundAtTransform;
	public PlayGameSoundAtTransformHandler HandlePlayGameSoundAtTransform;
	public PlaySoundAtTransformWithRefHandler HandlePlaySoundAtTransformWithRef;
	public PlayGameSoundAtTransformWithRefHandler HandlePlayGameSoundAtTransformWithRef;
}
