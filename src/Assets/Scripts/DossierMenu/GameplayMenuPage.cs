using System.Collections.Generic;

namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// Page shown when the dossier is picked up during a round: options, leaving the round, and
	/// restart demo or quit.
	/// </summary>
	public class GameplayMenuPage : MenuPage
	{
		protected MenuEntry optionsMenuEntry;

		public override void CreateEntries()
		{
			entryList = new List<MenuEntry>();

			optionsMenuEntry = AddEntry("Options", "Options", ShowOptionsMenu);

			if (KTInputManager.Instance.IsMotionControlMode())
			{
				AddEntry("ResetRoom", "Reset Room", CommonMenuUtil.ResetRoom);
			}

			if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
			{
				AddEntry("RestartDemo", "Restart Demo", CommonMenuUtil.RestartDemo);
			}
			else
			{
				AddEntry("ReturnToSetup", "Return to Setup Room", ReturnToSetup);
				AddEntry("QuitGame", "Quit Game", CommonMenuUtil.ReturnToLauncher);
			}

			optionsMenuEntry.Children = new Selectable[] { Parent.OptionsMenuPage.GetComponent<Selectable>() };
		}

		/// <summary>
		/// Abandons the round and goes back to the setup room.
		/// </summary>
		public bool ReturnToSetup()
		{
			logger.Info("ReturnToSetup");
			SceneManager.Instance.ReturnToSetupState();
			KTInputManager.Instance.ClearSelection();
			return true;
		}
	}
}
