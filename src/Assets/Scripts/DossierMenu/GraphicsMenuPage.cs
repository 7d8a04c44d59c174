using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;

namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// Graphics page: anti-aliasing stepped through the sample counts, a vertical sync toggle and
	/// Back. Changes apply at once and are saved on exit.
	/// </summary>
	public class GraphicsMenuPage : MenuPage
	{
		/// <summary>
		/// The anti-aliasing sample counts the stepper moves through.
		/// </summary>
		public static readonly int[] ANTI_ALIASING_STEPS = { 0, 2, 4, 8 };

		protected bool settingsChanged;

		protected MenuEntryPlusMinus antiAliasingEntry;

		protected MenuEntry vSyncEntry;

		public override void Initialize()
		{
			base.Initialize();
			menuTitle = "Graphics";
		}

		public override void CreateEntries()
		{
			entryList = new List<MenuEntry>();
			antiAliasingEntry = AddPlusMinusEntry("AntiAliasing", GetAntiAliasingString(), "Anti-Aliasing", DecreaseAntiAliasing, IncreaseAntiAliasing);
			vSyncEntry = AddEntry("VSync", GetVSyncString(), ToggleVSync);
			AddEntry("Back", "Back", BackDelegate);
		}

		protected string GetAntiAliasingString()
		{
			int samples = PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing;
			return samples > 0 ? string.Format("{0}x", samples) : "Off";
		}

		protected string GetVSyncString()
		{
			return string.Format("VSync: {0}", PlayerSettingsManager.Instance.PlayerSettings.VSync > 0 ? "On" : "Off");
		}

		protected bool DecreaseAntiAliasing()
		{
			return StepAntiAliasing(-1, antiAliasingEntry.MinusEntry);
		}

		protected bool IncreaseAntiAliasing()
		{
			return StepAntiAliasing(1, antiAliasingEntry.PlusEntry);
		}

		/// <summary>
		/// Moves to the neighbouring sample count, stopping at either end; a stored value that is
		/// not a step counts as the lowest.
		/// </summary>
		protected bool StepAntiAliasing(int step, MenuEntry pressedEntry)
		{
			logger.InfoFormat("StepAntiAliasing {0}", step);
			int index = Math.Max(Array.IndexOf(ANTI_ALIASING_STEPS, PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing), 0);
			index = Mathf.Clamp(index + step, 0, ANTI_ALIASING_STEPS.Length - 1);
			PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing = ANTI_ALIASING_STEPS[index];
			SceneManager.Instance.UpdateGraphicsSettings();
			antiAliasingEntry.TextValue.text = GetAntiAliasingString();
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			KTInputManager.Instance.AddInteractionPunch(pressedEntry.transform.position, 1f, 0.75f, 0.3f);
			return false;
		}

		protected bool ToggleVSync()
		{
			logger.Info("ToggleVSync");
			PlayerSettingsManager.Instance.PlayerSettings.VSync = PlayerSettingsManager.Instance.PlayerSettings.VSync > 0 ? 0 : 1;
			QualitySettings.vSyncCount = PlayerSettingsManager.Instance.PlayerSettings.VSync;
			vSyncEntry.SetText(GetVSyncString());
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			return false;
		}

		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}
			return base.OnExit();
		}
	}
}
