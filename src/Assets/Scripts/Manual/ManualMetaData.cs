/*
 * Holds the bomb classification and lock code strings for the manual; each instance field starts
 * with its static default.
 */
namespace Assets.Scripts.Manual
{
	public class ManualMetaData
	{
		public static readonly string BOMB_CLASSIFICATION = "1";
		public string BombClassification = BOMB_CLASSIFICATION;

		public static readonly string LOCK_CODE = "241";
		public string LockCode = LOCK_CODE;

		public static ManualMetaData CreateInstance()
		{
			return new ManualMetaData();
		}
	}
}
