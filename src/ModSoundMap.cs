/*
 * Maps each built-in sound effect that mods may request to the name of the MasterAudio sound group
 * that plays it. ModAudio reads GroupNameMap on both its fire-and-forget and reference-returning
 * game-sound paths, and an effect without an entry is not played. Unlike custom mod sounds, these
 * names get no ModName prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModSoundMap
{

	/// <summary>
	/// The 36 entries are added by a collection initializer during type initialization, and a
	/// duplicate key would make that Add throw. Group names do not follow the enum names; for
	/// example, Beep maps to "doublebeep" and BeepFast to "doublebeep_1.25", so each name must
	/// match a group exactly as spelled. Because this is a public static field, entries can be
	/// added or replaced at runtime, and the next ModAudio lookup sees the change.
	/// </summary>
	public static Dictionary<KMSoundOverride.SoundEffect, string> GroupNameMap = new Dictionary<KMSoundOverride.SoundEffect, string> ()
	{
		{ KMSoundOverride.SoundEffect.ButtonPressIN, "press-in" },
		{ KMSoundOverride.SoundEffect.ButtonPressRelease, "press-release" },
		{ KMSoundOverride.SoundEffect.BigButtonPressIN, "bb-press-in" },
		{ KMSoundOverride.SoundEffect.BigButtonPressRelease, "bb-press-release" },
		{ KMSoundOverride.SoundEffect.ButtonSnip, "snip" },
		{ KMSoundOverride.SoundEffect.Strike, "strike" },
		{ KMSoundOverride.SoundEffect.AlarmClockBeep, "alarm_clock_beep" },
		{ KMSoundOverride.SoundEffect.AlarmClockSnooze, "alarm_clock_snooze" },
		{ KMSoundOverride.SoundEffect.GeneralToggle, "switch" },
		{ KMSoundOverride.SoundEffect.DetonatePromo, "GameOver_Fanfare" },
		{ KMSoundOverride.SoundEffect.DefusalFanfare, "bomb_defused" },
		{ KMSoundOverride.SoundEffect.BriefcaseLatchOpen, "briefcase_latch_open" },
		{ KMSoundOverride.SoundEffect.BriefcaseLatchClose, "briefcase_latch_close" },
		{ KMSoundOverride.SoundEffect.CorrectChime, "CorrectDigitalChime" },
		{ KMSoundOverride.SoundEffect.Explode, "bomb_explode" },
		{ KMSoundOverride.SoundEffect.Beep, "doublebeep" },
		{ KMSoundOverride.SoundEffect.BeepFast, "doublebeep_1.25" },
		{ KMSoundOverride.SoundEffect.SingleBeep, "singlebeep" },
		{ KMSoundOverride.SoundEffect.LightsFlicker, "light_buzz" },
		{ KMSoundOverride.SoundEffect.LightBuzzShort, "light_buzz_short" },
		{ KMSoundOverride.SoundEffect.ElectronicStamp, "Stamp" },
		{ KMSoundOverride.SoundEffect.TypewriterKey, "TypewriterKey" },
		{ KMSoundOverride.SoundEffect.ActivateComponent, "needy_activated" },
		{ KMSoundOverride.SoundEffect.WireSequenceMechanism, "wiresequence" },
		{ KMSoundOverride.SoundEffect.OptionsTick, "selectiontick" },
		{ KMSoundOverride.SoundEffect.BinderPage, "pageturnbinder" },
		{ KMSoundOverride.SoundEffect.DossierPressShort, "dossieroptionpressed" },
		{ KMSoundOverride.SoundEffect.FreeplayDevicePutDown, "putdownfpd" },
		{ KMSoundOverride.SoundEffect.BombSet, "putdownbomb" },
		{ KMSoundOverride.SoundEffect.MenuSet, "putdownmenu" },
		{ KMSoundOverride.SoundEffect.BinderSet, "putdownbinder" },
		{ KMSoundOverride.SoundEffect.MenuButtonPressed, "menubuttonpressed" },
		{ KMSoundOverride.SoundEffect.TitleMenuPressed, "titlemenupressed" },
		{ KMSoundOverride.SoundEffect.CapacitorPop, "capacitorpop" },
		{ KMSoundOverride.SoundEffect.AlarmClockStrike, "emergencyalarm" },
		{ KMSoundOverride.SoundEffect.ComponentWarning, "needy_warning" }
	};

}
