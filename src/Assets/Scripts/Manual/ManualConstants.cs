/*
 * Relative folder paths where generated manual output, images and data are written.
 */
namespace Assets.Scripts.Manual
{
	public class ManualConstants
	{
		public static readonly string MANUAL_GEN_FOLDER = "manualgen";
		public static readonly string MANUAL_IMG_FOLDER = "Manual\\img\\gen";
		public static readonly string MANUAL_DATA_FOLDER = "Manual\\data\\gen";
	}
}
