using System.Collections.Generic;
using Assets.Scripts.Manual;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using log4net;

namespace Assets.Scripts.Progression
{
	/// <summary>
	/// Keeps what the player has done so far (beaten missions, the unlocked bomb class, tutorial and
	/// overview, disarmed module types) and saves it to PROGRESSION_FILENAME.
	/// </summary>
	public class ProgressionManager
	{
		protected static ProgressionManager instance = null;
		protected bool initialized = false;
		protected bool saveRequired = false;
		protected ProgressionData progressionData;

		protected readonly string PROGRESSION_FILENAME = "progression.xml";

		protected static readonly ILog logger = LogManager.GetLogger(typeof(ProgressionManager));

		protected ProgressionManager()
		{
		}

		/// <summary>
		/// The instance is created on first access.
		/// </summary>
		public static ProgressionManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ProgressionManager();
				}
				return instance;
			}
		}

		public bool Initialized
		{
			get { return initialized; }
		}

		/// <summary>
		/// A missing or unreadable file starts a new progression.
		/// </summary>
		public void Initialize()
		{
			if (!initialized)
			{
				logger.InfoFormat("Loading progression from {0}...", PROGRESSION_FILENAME);

				AbstractFileUtility.Instance.LoadFile<ProgressionData>(PROGRESSION_FILENAME, true, delegate(ProgressionData result, bool success)
				{
					if (success && result != null)
					{
						progressionData = result;
					}
					else
					{
						logger.Info("No progression found.");
						progressionData = new ProgressionData();
					}
					initialized = true;
				});
			}
		}

		/// <summary>
		/// Writes only when something was recorded since the last save.
		/// </summary>
		public void WriteProgressionSaveData()
		{
			if (saveRequired)
			{
				AbstractFileUtility.Instance.Save<ProgressionData>(PROGRESSION_FILENAME, progressionData, true);
				saveRequired = false;
			}
		}

		public bool HasBeatenMission(string missionID)
		{
			bool beaten = false;
			progressionData.MissionProgression.TryGetValue(missionID, out beaten);
			return beaten;
		}

		public void RecordBeatMission(string missionID)
		{
			if (!HasBeatenMission(missionID))
			{
				progressionData.MissionProgression.Remove(missionID);
				progressionData.MissionProgression.Add(missionID, true);
				saveRequired = true;
			}
		}

		public bool HasWatchedGameOverview()
		{
			return progressionData.HasWatchedGameOverview;
		}

		public void RecordHasWatchedGameOverview()
		{
			progressionData.HasWatchedGameOverview = true;
			saveRequired = true;
		}

		public bool HasCompletedControlsTutorial()
		{
			return progressionData.HasCompletedControlsTutorial;
		}

		public void RecordHasCompletedControlsTutorial()
		{
			progressionData.HasCompletedControlsTutorial = true;
			saveRequired = true;
		}

		/// <summary>
		/// True once the class of the manual this build asks for has been recorded.
		/// </summary>
		public bool HasUnlockedCurrentBombClass()
		{
			return progressionData.LastUnlockedBombClass == ManualMetaData.BOMB_CLASSIFICATION;
		}

		public void RecordUnlockedBombClass(string bombClass)
		{
			progressionData.LastUnlockedBombClass = bombClass;
			saveRequired = true;
		}

		/// <summary>
		/// Freeplay opens once the player has started a game of their own.
		/// </summary>
		public bool CanPlayFreeplay()
		{
			return progressionData.HasStartedAGame;
		}

		public void RecordStartedAGame()
		{
			if (!progressionData.HasStartedAGame)
			{
				progressionData.HasStartedAGame = true;
				saveRequired = true;
			}
		}

		/// <summary>
		/// Kept for this session only: ProgressionData does not save it.
		/// </summary>
		public FreeplaySettings GetLastFreeplaySettings()
		{
			return progressionData.LastFreeplaySettings;
		}

		public void RecordLastFreeplaySettings(FreeplaySettings settings)
		{
			progressionData.LastFreeplaySettings = settings;
		}

		public void RecordDisarmedComponent(ComponentTypeEnum componentType)
		{
			List<ComponentTypeEnum> disarmed = new List<ComponentTypeEnum>(progressionData.DisarmedComponentTypes);
			if (!disarmed.Contains(componentType))
			{
				disarmed.Add(componentType);
				progressionData.DisarmedComponentTypes = disarmed.ToArray();
				saveRequired = true;
			}
		}

		/// <summary>
		/// Each type appears once, however often it was disarmed.
		/// </summary>
		public ComponentTypeEnum[] GetDisarmedComponentTypes()
		{
			return progressionData.DisarmedComponentTypes;
		}
	}
}
