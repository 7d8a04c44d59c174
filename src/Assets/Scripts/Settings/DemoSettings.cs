/*
 * Holds a serializable set of demo options that the constructor starts at off, false, zero or
 * empty, and formats the mode with four flags as one bracketed string.
 */
using System;

namespace Assets.Scripts.Settings
{
	[Serializable]
	public class DemoSettings
	{
		public enum DemoModeEnum
		{
			/// <summary>
			/// Zero is also the default value of any enum field, so a field never assigned still
			/// reads as Off.
			/// </summary>
			Off = 0,
			Conference = 1,
			FromFile = 2
		}

		public enum CustomTableOfContents
		{
			None = 0,
			Conference = 1
		}

		public DemoModeEnum Mode;
		public bool DisableAlarmClockSound;
		public bool SkipVerificationFlow;
		public bool HideManualWebsiteReference;
		public bool ForgetLastGameSettings;
		public bool AlwaysShowControlsTutorial;
		public bool ShowFirstTimeMissionOnInitialBombBinderPickup;
		public bool HideProgressionStamps;
		public bool HideTimerInMirrorOverlay;
		public bool ShowRestartDemoLabels;
		public bool HideFreeplayDevice;
		public CustomTableOfContents CustomToC;
		public string ConferenceToCSectionName;
		public bool ShowScoreboardInMirrorOverlay;
		public float MotionControlMenuButtonHoldTime;
		public bool ShowScoreboardAtTop;
		public bool SkipTournamentPostGame;

		/// <summary>
		/// Each assignment here repeats the value C# would give the field anyway, so a new instance
		/// and an unassigned one read the same.
		/// </summary>
		public DemoSettings()
		{
			Mode = DemoModeEnum.Off;
			DisableAlarmClockSound = false;
			SkipVerificationFlow = false;
			HideManualWebsiteReference = false;
			ForgetLastGameSettings = false;
			AlwaysShowControlsTutorial = false;
			ShowFirstTimeMissionOnInitialBombBinderPickup = false;
			HideProgressionStamps = false;
			HideTimerInMirrorOverlay = false;
			ShowRestartDemoLabels = false;
			HideFreeplayDevice = false;
			CustomToC = CustomTableOfContents.None;
			ConferenceToCSectionName = string.Empty;
			ShowScoreboardInMirrorOverlay = false;
			MotionControlMenuButtonHoldTime = 0.0f;
			ShowScoreboardAtTop = false;
			SkipTournamentPostGame = false;
		}

		public override string ToString()
		{
			// Only Mode and the next four flags appear; for a new instance this yields "[Mode:
			// Off], [DisableAlarmClockSound: False], [SkipVerificationFlow: False], ..." with
			// every bool shown as False.
			return string.Format("[Mode: {0}], [DisableAlarmClockSound: {1}], [SkipVerificationFlow: {2}], [HideManualWebsiteReference: {3}], [ForgetLastGameSettings: {4}]", (object)Mode, (object)DisableAlarmClockSound, (object)SkipVerificationFlow, (object)HideManualWebsiteReference, (object)ForgetLastGameSettings);
		}
	}
}
