using System.Collections.Generic;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Services.Steam;
using Assets.Scripts.Stats;

namespace Assets.Scripts.Services
{
	/// <summary>
	/// The platform service (stats, achievements, leaderboards, mod folders). Lazily created; this
	/// build always uses Steam. Without a service, leaderboards are neither supported nor available.
	/// </summary>
	public abstract class AbstractServices
	{
		protected static AbstractServices instance;

		protected LeaderboardMediator leaderboardMediator;

		public static AbstractServices Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ServicesSteam();
				}
				return instance;
			}
		}

		public LeaderboardMediator LeaderboardMediator
		{
			get { return leaderboardMediator; }
		}

		public bool LeaderboardsShowFriends { get; set; }

		public virtual void Initialize()
		{
			if (leaderboardMediator == null)
			{
				leaderboardMediator = new LeaderboardMediator(this);
			}
		}

		/// <summary>
		/// Called each time a scene has loaded progression, records and stats.
		/// </summary>
		public virtual void OnDataLoaded()
		{
		}

		/// <summary>
		/// Called every frame once the scene has started.
		/// </summary>
		public virtual void OnUpdate()
		{
		}

		public virtual bool SupportsBulkLeaderboardSubmission()
		{
			return false;
		}

		public virtual List<string> GetModFolders()
		{
			return new List<string>();
		}

		public virtual bool LeaderboardsAvailable()
		{
			return false;
		}

		public virtual bool LeaderboardsSupported()
		{
			return false;
		}

		public virtual bool LeaderboardCreationSupported()
		{
			return false;
		}

		public abstract void ExecuteLeaderboardRequest(LeaderboardRequest request);

		/// <summary>
		/// True while achievements unlocked this session wait to be shown.
		/// </summary>
		public bool HasQueuedAchievements()
		{
			return StatsManager.Instance.HasNewAchievements();
		}
	}
}
