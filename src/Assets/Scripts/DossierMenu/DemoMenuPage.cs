using System;
using System.Collections.Generic;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;

namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// Demo options page: steps the demo mode and saves the demo settings on exit. The mode takes
	/// effect when the game next starts, because DemoManager configures it only then.
	/// </summary>
	public class DemoMenuPage : MenuPage
	{
		protected bool settingsChanged;

		protected MenuEntryPlusMinus demoModeEntry;

		public override void Initialize()
		{
			base.Initialize();
			menuTitle = "Demo Options";
		}

		public override void CreateEntries()
		{
			entryList = new List<MenuEntry>();
			demoModeEntry = AddPlusMinusEntry("DemoMode", DemoManager.Instance.Settings.Mode.ToString(), "Demo Mode", PreviousDemoMode, NextDemoMode);
			AddEntry("Back", "Back", BackDelegate);
		}

		protected bool PreviousDemoMode()
		{
			return StepDemoMode(-1);
		}

		protected bool NextDemoMode()
		{
			return StepDemoMode(1);
		}

		/// <summary>
		/// Cycles through the modes, wrapping at either end.
		/// </summary>
		protected bool StepDemoMode(int step)
		{
			int count = Enum.GetValues(typeof(DemoSettings.DemoModeEnum)).Length;
			DemoSettings settings = DemoManager.Instance.Settings;
			settings.Mode = (DemoSettings.DemoModeEnum)(((int)settings.Mode + step + count) % count);
			logger.InfoFormat("Demo mode: {0}", settings.Mode);
			demoModeEntry.TextValue.text = settings.Mode.ToString();
			settingsChanged = true;
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
			return false;
		}

		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				settingsChanged = false;
				DemoManager.Instance.SaveDemoSettings();
			}
			return base.OnExit();
		}
	}
}
