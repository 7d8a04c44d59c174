using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod-kit replacement for one of the game's sound effects: the clip, and further variants, that
/// the effect's sound group plays instead.
/// </summary>
public class KMSoundOverride : MonoBehaviour
{
	public enum SoundEffect
	{
		ButtonPressIN,
		ButtonPressRelease,
		BigButtonPressIN,
		BigButtonPressRelease,
		ButtonSnip,
		Strike,
		AlarmClockBeep,
		AlarmClockSnooze,
		GeneralToggle,
		DetonatePromo,
		DefusalFanfare,
		BriefcaseLatchOpen,
		BriefcaseLatchClose,
		CorrectChime,
		Explode,
		Beep,
		BeepFast,
		SingleBeep,
		LightsFlicker,
		LightBuzzShort,
		ElectronicStamp,
		TypewriterKey,
		ActivateComponent,
		WireSequenceMechanism,
		OptionsTick,
		BinderPage,
		DossierPressShort,
		FreeplayDevicePutDown,
		BombSet,
		MenuSet,
		BinderSet,
		MenuButtonPressed,
		TitleMenuPressed,
		CapacitorPop,
		AlarmClockStrike,
		ComponentWarning	}

	public SoundEffect OverrideEffect;
	public AudioClip AudioClip;
	public List<AudioClip> AdditionalVariants;
}
