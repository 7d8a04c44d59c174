/*
 * Lists the achievement and stat ID strings, and in two dictionaries records which IDs are
 * achievements, with their AchievementType, and which are stats. StatsManager looks achievement
 * IDs up in AchievementInfo, and an ID missing there counts once, like OneTime.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Stats
{
	/// <summary>
	/// The stat and achievement IDs, shared with the platform service.
	/// </summary>
	public static class StatsIDs
	{
		public const string ACHIEVEMENT_ID_FIRST_BOMB = "ACH_FIRST_BOMB";

		public const string STAT_BOMBS_DEFUSED = "STAT_BOMBS_DEFUSED";
		public const string STAT_BOMBS_EXPLODED = "STAT_BOMBS_EXPLODED";
		public const string STAT_THE_BASICS = "STAT_THE_BASICS";
		public const string STAT_MODERATE = "STAT_MODERATE";
		public const string STAT_NEEDY = "STAT_NEEDY";
		public const string STAT_CHALLENGING = "STAT_CHALLENGING";
		public const string STAT_EXTREME = "STAT_EXTREME";
		public const string STAT_EXOTIC = "STAT_EXOTIC";
		public const string STAT_MODULES_DISARMED = "STAT_MODULES_DISARMED";
		public const string STAT_MODULE_TYPE_PROGRESS = "STAT_MODULE_TYPE_PROGRESS";
		public const string STAT_STRIKES = "STAT_STRIKES";

		/// <summary>
		/// Only the first bomb achievement is listed, and it is OneTime, so later unlocks add
		/// nothing to its count.
		/// </summary>
		public static readonly Dictionary<string, AchievementInfo> AchievementInfo = new Dictionary<string, AchievementInfo>()
		{
			{ ACHIEVEMENT_ID_FIRST_BOMB, new AchievementInfo(AchievementType.OneTime) }
		};

		/// <summary>
		/// These ID strings are also the keys of the saved stats table, so changing one loses the
		/// value saved under it.
		/// </summary>
		public static readonly Dictionary<string, StatInfo> StatInfo = new Dictionary<string, StatInfo>()
		{
			{ STAT_BOMBS_DEFUSED, new StatInfo() },
			{ STAT_BOMBS_EXPLODED, new StatInfo() },
			{ STAT_THE_BASICS, new StatInfo() },
			{ STAT_MODERATE, new StatInfo() },
			{ STAT_NEEDY, new StatInfo() },
			{ STAT_CHALLENGING, new StatInfo() },
			{ STAT_EXTREME, new StatInfo() },
			{ STAT_EXOTIC, new StatInfo() },
			{ STAT_MODULES_DISARMED, new StatInfo() },
			{ STAT_MODULE_TYPE_PROGRESS, new StatInfo() },
			{ STAT_STRIKES, new StatInfo() }
		};
	}
}
