/*
 * Bridges the KMAudio component's play requests to MasterAudio, playing each sound in 3D at a
 * given transform. Awake points the four KMAudio handlers at this component's methods, so later
 * calls on KMAudio end up here. Custom sounds are requested under ModName plus an underscore,
 * while built-in effects go through ModSoundMap.GroupNameMap. The WithRef variants return a
 * KMAudioRef whose StopSound stops the playing variation.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;

public class ModAudio : MonoBehaviour
{
	public string ModName;

	void Awake()
	{
		// Assigned with =, so a handler set earlier is replaced rather than combined.
		this.GetComponent<KMAudio> ().HandlePlaySoundAtTransform = new KMAudio.PlaySoundAtTransformHandler (this.PlaySoundAtTransform);
		this.GetComponent<KMAudio> ().HandlePlayGameSoundAtTransform = new KMAudio.PlayGameSoundAtTransformHandler (this.PlayGameSoundAtTransform);
		this.GetComponent<KMAudio> ().HandlePlaySoundAtTransformWithRef = new KMAudio.PlaySoundAtTransformWithRefHandler (this.PlaySoundAtTransformWithRef);
		this.GetComponent<KMAudio> ().HandlePlayGameSoundAtTransformWithRef = new KMAudio.PlayGameSoundAtTransformWithRefHandler (this.PlayGameSoundAtTransformWithRef);
	}

	KMAudio.KMAudioRef PlayGameSoundAtTransformWithRef (KMSoundOverride.SoundEffect sound, Transform transform)
	{ 
		string soundName = String.Empty;
		// An effect missing from the map leaves didFind false, so nothing plays and the returned
		// ref gets no stop action.
		bool didFind = ModSoundMap.GroupNameMap.TryGetValue (sound, out soundName);
		var audio = new KMAudio.KMAudioRef ();
		if (didFind) {
			
			PlaySoundResult result = MasterAudio.PlaySound3DAtTransform (soundName, transform);
			if (result != null && result.ActingVariation != null) {
				audio.StopSound += delegate()
				{
					result.ActingVariation.Stop();
				};
			}
		}
		return audio;
	}

	KMAudio.KMAudioRef PlaySoundAtTransformWithRef (string name, Transform transform, bool loop)
	{
		var audio = new KMAudio.KMAudioRef ();
		// With ModName "Foo" and name "beep", the group requested is "Foo_beep".
		name = ModName + "_" + name;
		var result = MasterAudio.PlaySound3DAtTransform (name, transform);
		// Loop and stop are set only when the named sound actually played; otherwise an empty
		// ref is returned.
		if (result != null && result.ActingVariation != null) {
			result.ActingVariation.VarAudio.loop = loop;
			audio.StopSound += delegate() {
				result.ActingVariation.Stop();
			};
		}
		return audio;

	}

	protected void PlaySoundAtTransform(string name, Transform transform)
	{
		name = ModName + "_" + name;
		MasterAudio.PlaySound3DAtTransformAndForget (name, transform);
	}

	protected void PlayGameSoundAtTransform(KMSoundOverride.SoundEffect sound, Transform transform){
		string soundName = String.Empty;
		bool didFind = ModSoundMap.GroupNameMap.TryGetValue (sound, out soundName);
		if (didFind) {
			MasterAudio.PlaySound3DAtTransformAndForget (soundName, transform);
		}
	}
}
