/*
 * Holds the player's persistent preferences as a serializable plain object whose defaults come
 * from the field initializers, so a newly constructed instance already carries them. ToString
 * renders the fields as one line for logging.
 */
using System;
using System.Linq;


using UnityEngine;

using Assets.Scripts.Platform;
using Assets.Scripts.Input;
using log4net;

namespace Assets.Scripts.Settings {
	[Serializable()]
	public class PlayerSettings {

		public bool InvertTiltControls = false;
		public bool TouchpadInvert = false;
		public bool RumbleEnabled = true;

		/// <summary>
		/// Null by default rather than an empty array, so code reading this field has to allow for
		/// null; ToString prints "None" in that case.
		/// </summary>
		public ControlType[] DisabledControlTypes = null;

		public int MusicVolume = 100;
		public int SFXVolume = 100;

		public int AntiAliasing = 4;
		public bool VRModeRequested = true;
		public SecondScreenManager.SecondScreenModeEnum SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.InteractiveManual;
		public int VSync = 1;
		public AccessibilitySettings AccessibilitySettings = new AccessibilitySettings();

	    public bool ShowLeaderBoards = true;

	    public bool UseModsAlways = false;


		public override string ToString() {
			// The nested accessibility settings and the disabled list can both be null, so each
			// gets a "None" fallback instead of being formatted directly.
			return string.Format("PlayerSettings: InvertTiltControls: {0}, TouchpadInvert: {1}, RumbleEnabled: {2}, MusicVolume: {3}, SFXVolume: {4}, AntiAliasing: {5}, VRModeRequested: {6}, SecondScreenMode: {7}, VSync: {8}, AccessibilitySettings: {9}, DisabledControlTypes: {10}",
				InvertTiltControls, TouchpadInvert, RumbleEnabled, MusicVolume, SFXVolume, AntiAliasing, VRModeRequested, SecondScreenMode, VSync, this.AccessibilitySettings != null ? this.AccessibilitySettings.ToString() : "None",
				DisabledControlTypes != null ? string.Join(", ", DisabledControlTypes.Select(x => x.ToString()).ToArray()) : "None"
			);
		}
	}
}
