/*
 * Tutorial kinds, with None at zero as the enum's default value.
 */
namespace Assets.Scripts.Missions
{
	public enum TutorialTypeEnum
	{
		None = 0,
		GameOverview,
		Controls
	}
}
