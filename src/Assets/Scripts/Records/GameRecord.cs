/*
 * Holds the outcome of one bomb-defusal attempt: mission, seed, non-empty component types, strike
 * sources, solve count and elapsed times. The mission constructor captures the round's setup, and
 * callers then fill in strikes and results. Time remaining and leaderboard score are computed on
 * demand from the freeplay or mission time limit.
 */
using System.Linq;

using Assets.Scripts.Missions;
using Assets.Scripts.Settings;

namespace Assets.Scripts.Records
{
	public class GameRecord
	{
		/// <summary>
		/// These are sentinel ranks: 0 means never submitted, and -1 means submitted but with the
		/// board position not yet known.
		/// </summary>
		public static readonly int LEADERBOARD_RANK_NOT_SUBMITTED = 0;
		public static readonly int LEADERBOARD_RANK_SUBMITTED_RANK_UNKNOWN = -1;

		public int RecordID;
		public int LeaderboardRank = LEADERBOARD_RANK_NOT_SUBMITTED;
		public GameResultEnum Result;
		public int Seed;
		
		public ComponentTypeEnum[] Components;
		public string MissionID;
		public int ModuleSolveCount;
        public FreeplaySettings FreeplaySettings;
		
        /// <summary>
        /// Round time elapsed in seconds of bomb time (not real time).
        /// </summary>
		public float TimeElapsed;
        /// <summary>
        /// Round time elapsed in seconds of real time (not bomb time).
        /// </summary>
        public float RealTimeElapsed;
		public StrikeSource[] Strikes= null;

		protected int currentStrikeIndex;

		public GameRecord() 
		{
			Strikes = null;
		}

        public GameRecord(Mission mission, Bomb bomb, FreeplaySettings fpSettings = null)
		{
            // There is one slot per allowed strike. AddStrike fills the slots in order and ignores
            // strikes once all are used, so GetStrikeCount never exceeds NumStrikes.
            Strikes = new StrikeSource[mission.GeneratorSetting.NumStrikes];
			Result = GameResultEnum.Incomplete;
			MissionID = mission.ID;
            FreeplaySettings = fpSettings != null ? (fpSettings.Clone() as FreeplaySettings) : null;
			Seed = bomb.Seed;
			// Empty slots are left out, so a bomb with 11 slots, 3 of them empty, records 8
			// component types.
			Components = bomb.BombComponents.Where(comp => comp.ComponentType != ComponentTypeEnum.Empty).Select(component => component.ComponentType).ToArray();
		}

        public float TimeRemaining
        {
            get
            {                
                float timeLimit = (FreeplaySettings != null ? FreeplaySettings.Time : MissionManager.Instance.GetMission(MissionID).GeneratorSetting.TimeLimit);
                float timeRemaining = timeLimit - TimeElapsed;
                return timeRemaining;
            }
        }

        public int LeaderboardScore
        {
            get
            {
                // This is the milliseconds of time left, rounded: 83.4567 s remaining gives 83457.
                int score = UnityEngine.Mathf.RoundToInt(TimeRemaining * 1000f);
                return score;
            }
        }

        public bool SubmittedToLeaderboard
        {
            get
            {
                return LeaderboardRank != GameRecord.LEADERBOARD_RANK_NOT_SUBMITTED;
            }
        }

		public void AddStrike(StrikeSource strikeSource)
		{
			if (currentStrikeIndex < Strikes.Length)
			{
				Strikes[currentStrikeIndex] = strikeSource;
				currentStrikeIndex++;
			}
		}

		public int GetStrikeCount()
		{
			int count = 0;
			foreach (StrikeSource source in Strikes)
			{
				if (source != null)
				{
					count++;
				}
			}

			return count;
		}
		
	}

}
