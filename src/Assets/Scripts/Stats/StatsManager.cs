using System;
using System.Collections.Generic;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using log4net;

namespace Assets.Scripts.Stats
{
	/// <summary>
	/// Keeps the player's stats and achievements, saved to STATS_FILENAME. The events let the platform
	/// service mirror every change.
	/// </summary>
	public class StatsManager
	{
		protected static StatsManager instance = null;
		protected bool initialized = false;
		protected bool saveRequired = false;

		/// <summary>
		/// Stats and achievements share one table: a stat's value, or an achievement's unlock count.
		/// </summary>
		protected SerializableDictionary<string, StatData> statData;

		/// <summary>
		/// Achievements unlocked for the first time since the last DisplayNewAchievements.
		/// </summary>
		protected List<string> newAchievements = new List<string>();

		protected readonly string STATS_FILENAME = "stats.xml";

		protected static readonly ILog logger = LogManager.GetLogger(typeof(StatsManager));

		public event Action<string, StatData> OnStatChanged;
		public event Action<string, bool> OnAchievementUnlocked;
		public event Action OnSyncWithServers;
		public event Action OnDisplayAchievements;

		protected StatsManager()
		{
		}

		/// <summary>
		/// The instance is created on first access.
		/// </summary>
		public static StatsManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StatsManager();
				}
				return instance;
			}
		}

		public bool Initialized
		{
			get { return initialized; }
		}

		public void Initialize()
		{
			if (!initialized)
			{
				logger.InfoFormat("Loading stats from {0}...", STATS_FILENAME);

				AbstractFileUtility.Instance.LoadFile<SerializableDictionary<string, StatData>>(STATS_FILENAME, true, delegate(SerializableDictionary<string, StatData> result, bool success)
				{
					if (success && result != null)
					{
						statData = result;
					}
					else
					{
						logger.Info("No stats found.");
						statData = new SerializableDictionary<string, StatData>();
					}
					initialized = true;
				});
			}
		}

		/// <summary>
		/// Saves what changed since the last save, then asks the service to store it with its servers.
		/// </summary>
		public void WriteStatsSaveData()
		{
			if (saveRequired)
			{
				AbstractFileUtility.Instance.Save<SerializableDictionary<string, StatData>>(STATS_FILENAME, statData, true);
				saveRequired = false;

				if (OnSyncWithServers != null)
				{
					OnSyncWithServers();
				}
			}
		}

		public void RecordStatChange(string statID, int delta)
		{
			ReplaceStatValue(statID, GetStatIntValue(statID) + delta);
		}

		public void ReplaceStatValue(string statID, int value)
		{
			StatData data = GetStatData(statID);
			data.IntValue = value;
			saveRequired = true;

			if (OnStatChanged != null)
			{
				OnStatChanged(statID, data);
			}
		}

		/// <summary>
		/// A stat never recorded is 0.
		/// </summary>
		public int GetStatIntValue(string statID)
		{
			StatData data;
			return statData.TryGetValue(statID, out data) ? data.IntValue : 0;
		}

		/// <summary>
		/// A OneTime achievement counts once; a StatProgress one gains one step of progress per call.
		/// The event says whether this was the first unlock.
		/// </summary>
		public void RecordAchievementUnlock(string achievementID)
		{
			StatData data = GetStatData(achievementID);
			bool firstTime = data.IntValue == 0;
			AchievementInfo info;
			bool isProgress = StatsIDs.AchievementInfo.TryGetValue(achievementID, out info) && info.Type == AchievementType.StatProgress;

			if (firstTime || isProgress)
			{
				data.IntValue++;
				saveRequired = true;
			}

			if (firstTime)
			{
				logger.InfoFormat("Achievement {0} unlocked.", achievementID);
				newAchievements.Add(achievementID);
			}

			if (OnAchievementUnlocked != null)
			{
				OnAchievementUnlocked(achievementID, firstTime);
			}
		}

		public bool GetAchievementUnlocked(string achievementID)
		{
			return GetStatIntValue(achievementID) > 0;
		}

		public bool HasNewAchievements()
		{
			return newAchievements.Count > 0;
		}

		/// <summary>
		/// Shows the achievements unlocked since the last call, through the service.
		/// </summary>
		public void DisplayNewAchievements()
		{
			if (newAchievements.Count > 0)
			{
				logger.InfoFormat("New achievements: {0}", string.Join(", ", newAchievements.ToArray()));
				newAchievements.Clear();

				if (OnDisplayAchievements != null)
				{
					OnDisplayAchievements();
				}
			}
		}

		protected StatData GetStatData(string id)
		{
			StatData data;
			if (!statData.TryGetValue(id, out data))
			{
				data = new StatData();
				statData.Add(id, data);
			}
			return data;
		}
	}
}
