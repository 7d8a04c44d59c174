/*
 * Orders leaderboard rows and checks submitted scores against a mission's time limit.
 * SortAndTrimEntries sorts the list in place by ascending rank, then by descending score, with the
 * local player placed first when both tie, and then cuts it to the display limit. IsScoreValid
 * looks the mission up and returns false when it is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Missions;

namespace Assets.Scripts.Leaderboards {
	public class LeaderboardCommon {
		public static readonly int MAX_LEADERBOARD_ENTRIES_TO_SHOW = 9;
		public static readonly int START_RANK_RELATIVE = -4;
		public static readonly int MAX_NAME_LENGTH = 16;

		public static void SortAndTrimEntries(List<LeaderboardEntry> entries) {
			entries.Sort((LeaderboardEntry a, LeaderboardEntry b) => {
				var result = a.Rank.CompareTo(b.Rank);

				if (result != 0) {
					return result;
				}
				
				result = b.Score.CompareTo(a.Score);

				if (result != 0) {
					return result;
				}

				if (a.IsMe && !b.IsMe) {
					return -1;
				}
				else if (b.IsMe && !a.IsMe) {
					return 1;
				}

				return result;
			});

			// After sorting, only the first nine rows remain; for example, twelve entries lose
			// indices 9 to 11.
			if (entries.Count > MAX_LEADERBOARD_ENTRIES_TO_SHOW) {
				entries.RemoveRange(MAX_LEADERBOARD_ENTRIES_TO_SHOW, entries.Count - MAX_LEADERBOARD_ENTRIES_TO_SHOW);
			}
		}

		public static bool IsScoreValid(int score, string missionID) {
			// A negative int becomes a very large ulong when cast here.
			return IsScoreValid((ulong)score, missionID);
		}

		public static bool IsScoreValid(ulong score, string missionID) {
			Mission mission = MissionManager.Instance.GetMission(missionID);

			if (mission == null) {
				return false;
			}

			// The limit is TimeLimit times 1000, rounded; for example, 300.0 gives 300000, so
			// 300000 passes and 300001 fails.
			return (score <= (ulong)Mathf.RoundToInt(mission.GeneratorSetting.TimeLimit * 1000.0f)) && (score >= 0);
		}
	}

	public class LeaderboardEntry {
		public int Rank;
		public int Score;
		public bool IsMe;
		public string Name;
	}
}
