using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Services;
using DarkTonic.MasterAudio;
using Assets.Scripts.Settings;

namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// Options menu page for the dossier.
	/// </summary>
	public class OptionsMenuPage : MenuPage
	{
		/// <summary>
		/// Whether or not the settings were changed. Used to determine whether we save settings on exit.
		/// </summary>
		protected bool settingsChanged;

		/// <summary>
		/// The sound entry.
		/// </summary>
		protected MenuEntry soundEntry;

		/// <summary>
		/// The graphics entry.
		/// </summary>
		protected MenuEntry graphicsEntry;

		/// <summary>
		/// The rumble entry.
		/// </summary>
		protected MenuEntry vibrationEntry;

		/// <summary>
		/// The touchpad invert entry.
		/// </summary>
		protected MenuEntry touchpadInvertEntry;

		/// <summary>
		/// The accessibility entry.
		/// </summary>
		protected MenuEntry accessibilityEntry;

		/// <summary>
		/// The credits entry.
		/// </summary>
		protected MenuEntry creditsEntry;

		protected MenuEntry streamMirrorEntry;

		protected MenuEntry showLeaderboardsEntry;

		/// <summary>
		/// Initialize this options menu page.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// The title is set after base.Initialize. This is fine because the title is only read
			// in Show.
			menuTitle = "Options";
		}

		/// <summary>
		/// Used to create the entries for this page.
		/// </summary>
		public override void CreateEntries()
		{ 
			entryList = new List<MenuEntry>();
			soundEntry = AddEntry("Sound", "Sound", ShowSoundMenu);
			graphicsEntry = AddEntry("Graphics", "Graphics", ShowGraphicsMenu);
			vibrationEntry = AddEntry("Vibration", GetVibrationString(), ToggleVibration);
			touchpadInvertEntry = AddEntry("Invert Touchpad", GetTouchpadInvertString(), ToggleTouchpadInvert);

			// The leaderboards entry exists only when the service reports support. Otherwise
			// showLeaderboardsEntry stays null.
			if (AbstractServices.Instance.LeaderboardsSupported())
			{
				showLeaderboardsEntry = AddEntry("ShowLeaderboards", GetShowLeaderboardsText(), ShowLeaderboards);
			}

			// Making the submenu page's Selectable a child lets navigation drill from this entry
			// into that page.
			graphicsEntry.Children = new Selectable[]
			{ 
				((MonoBehaviour)Parent.GraphicsMenuPage).GetComponent<Selectable>()
			};
			accessibilityEntry = AddEntry("Accessibility", "Accessibility", ShowAccessibilityMenu);
			creditsEntry = AddEntry("Credits", "Credits", ShowCreditsMenu);
			AddEntry("Back", "Back", BackDelegate);

			soundEntry.Children = new Selectable[]
			{
				((MonoBehaviour)Parent.SoundMenuPage).GetComponent<Selectable>()
			};

			accessibilityEntry.Children = new Selectable[]
			{
				((MonoBehaviour)Parent.AccessibilityMenuPage).GetComponent<Selectable>()
			};

			creditsEntry.Children = new Selectable[]
			{
				((MonoBehaviour)Parent.CreditsMenuPage).GetComponent<Selectable>()
			};
		}

		/// <summary>
		/// Gets the tilt controls string.
		/// </summary>
		/// <returns>The tilt controls string.</returns>
		protected string GetTiltControlsString()
		{
			return string.Format("Invert Tilt Controls: {0}", PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls ? "Yes" : "No");
		}

		/// <summary>
		/// Gets the vibration string.
		/// </summary>
		/// <returns>The vibration string.</returns>
		protected string GetVibrationString()
		{
			return string.Format("Vibration: {0}", PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled ? "Yes" : "No");
		}

		/// <summary>
		/// Toggles the vibration on and off.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ToggleVibration()
		{
			logger.Info("ToggleVibration");
			PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled = !PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled;
			vibrationEntry.SetText(GetVibrationString());
			// The change is only flagged here. Saving waits until OnExit.
			settingsChanged = true;
			if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled)
			{
				// Turning vibration on gives an immediate short pulse as feedback.
				KTInputManager.Instance.Vibrate(0.3f, 0.3f);
			}
			else
			{
				KTInputManager.Instance.StopVibrate();
			}
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			// Returning false after a toggle is also what the other toggles on this page return.
			return false;
		}

		/// <summary>
		/// Gets the touchpad invert string.
		/// </summary>
		/// <returns>The touchpad invert string.</returns>
		protected string GetTouchpadInvertString()
		{
			return string.Format("Invert Touchpad: {0}", PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert ? "Yes" : "No");
		}

		/// <summary>
		/// Toggles the touchpad invert on and off.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ToggleTouchpadInvert()
		{
			logger.Info("TouchpadInvert");
			PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert = !PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert;
			touchpadInvertEntry.SetText(GetTouchpadInvertString());
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			return false;
		}

		/// <summary>
		/// Exit this menu. We specialize this function to save the settings if there's a change.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				// The flag is cleared before saving, so a second exit with no further changes does
				// not save again.
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}
			// Saving happens before the base exit pops the page.
			return base.OnExit();
		}


		/// <summary>
		/// This switches between MirroredVR and InteractiveManual. Any other current mode becomes
		/// MirroredVR, and the switch is applied immediately.
		/// </summary>
		public bool StreamMirror()
		{
			bool oldValue = PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode == SecondScreenManager.SecondScreenModeEnum.MirroredVR;

			if (oldValue)
				PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.InteractiveManual;
			else
				PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.MirroredVR;

			SecondScreenManager.Instance.SwitchMode(PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode);
			// No entry here assigns streamMirrorEntry. This reads it as it stands.
			streamMirrorEntry.SetText(GetStreamMirrorText());
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			return false;
		}

		public string GetStreamMirrorText()
		{
			bool isMirroring = PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode == SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			// The text is concatenated before string.Format is called, so a brace in it would be
			// treated as a format item.
			return string.Format("TV Screen: " + (isMirroring ? "VR" : "Manual"));
		}

		public bool ShowLeaderboards()
		{
			bool oldValue = PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards;

			PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards = !oldValue;

			// This only runs from the entry that CreateEntries creates when leaderboards are
			// supported, so showLeaderboardsEntry is set whenever it runs.
			showLeaderboardsEntry.SetText(GetShowLeaderboardsText());
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			return false;
		}

		public string GetShowLeaderboardsText()
		{
			bool show = PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards;

			return string.Format("Show Leaderboards: " + (show ? "Yes" : "No"));
		}
	}
}
