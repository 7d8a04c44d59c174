/*
 * Carries an achievement's type, which decides whether repeat unlocks add progress.
 */
namespace Assets.Scripts.Stats
{
	public class AchievementInfo
	{
		public AchievementType Type;

		public AchievementInfo(AchievementType type)
		{
			Type = type;
		}
	}
}
