/*
 * Kinds of bomb: Default is pinned at 0, and Tabletop follows as 1.
 */
namespace Assets.Scripts.Missions
{
	public enum BombTypeEnum
	{
		Default = 0,
		Tabletop
	}
}
