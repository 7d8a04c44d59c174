/*
 * Static callbacks that several menu pages share. They exit to the launcher, restart the demo by
 * returning to setup, clearing the selection and notifying the second screen, cancel like a back
 * press, and reset the room. Each returns a bool for the entry's interaction handler.
 */
namespace Assets.Scripts.DossierMenu
{
	public class CommonMenuUtil
	{
		protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof (CommonMenuUtil));

		/// ////////////////////////////////////////////////////////////////
		/// Common Delegates

		public static bool ReturnToLauncher()
		{
			logger.InfoFormat("ReturnToLauncher");

			SceneManager.Instance.Exit();

			return true;
		}

		public static bool RestartDemo()
		{
			logger.InfoFormat("RestartDemo");

			SceneManager.Instance.ReturnToSetupState();
			KTInputManager.Instance.ClearSelection();
			SecondScreenManager.Instance.OnRestartDemo();

			return true;
		}

		public static bool Back()
		{
			KTInputManager.Instance.HandleCancel();

			return false;
		}
		
		public static bool ResetRoom()
		{
			// In motion-control mode, held objects are released before the room is reset.
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				KTInputManager.Instance.MotionControls.ReleaseObjects();
			}

			SceneManager.Instance.ResetRoom();

			return false;
		}

	}
}
