/*
 * Keeps the saved history of defusal attempts and one best-time record per mission, and tracks the
 * round in progress. Initialize loads the recent-records file, trims and purges it, then loads the
 * best-times file, and only then is the manager initialized. During play, StartNewRound creates
 * the current record; RecordStrike, RecordModulePass and SetResult update it; and FinalizeRound
 * updates best times, progression, stats and tournaments. SetResult and the leaderboard methods
 * set a dirty flag, which WriteRecordsSaveData checks before writing both files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;

namespace Assets.Scripts.Records
{
	/// <summary>
	/// RecordManager
	/// This class keeps track of a list of bomb-defusal attempt records.
	/// The number of recent records to keep is specified by NUM_RECENT_RECORDS_TO_KEEP.
	/// The record filename is specified by RECENT_RECORDS_FILENAME.
	/// The other main functionality of this class is recording data on the current
	/// bomb-defusal attempt. This class should be able to record strike events, solved module events, and end-of-stage events. 
	/// </summary>
	public class RecordManager
	{
		/// <summary>
		/// The singleton is created lazily on first access, and the constructor is protected, so
		/// Instance is the way in from outside subclasses.
		/// </summary>
		protected static RecordManager instance = null;
        protected bool initialized = false;
        protected GameRecord currentRecord = null;
		protected List<GameRecord> recentRecords;
		/// <summary>
		/// This maps each mission ID to its best record. Within a session, an entry added by
		/// FinalizeRound is the same object held in recentRecords.
		/// </summary>
		protected SerializableDictionary<string, GameRecord> bestTimeRecordDictionary;
	    /// <summary>
	    /// This is the largest RecordID seen. Loading sets it to the maximum stored ID and each new
	    /// round takes the next value, so stored IDs 3, 7 and 5 give the next round ID 8.
	    /// </summary>
	    protected int highestRecordID = 0;
        /// <summary>
        /// SetResult and the leaderboard methods set this flag, and WriteRecordsSaveData writes
        /// nothing while it is false.
        /// </summary>
        protected bool saveRequired = false;

        protected readonly int NUM_RECENT_RECORDS_TO_KEEP = 100;
        protected readonly string RECENT_RECORDS_FILENAME = "records.xml";
        protected readonly string BEST_TIME_RECORDS_FILENAME = "best_times.xml";

		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RecordManager));

		protected RecordManager() 
		{
		}

		public static RecordManager Instance
		{
			get
			{
				if ( instance == null )
				{
					instance = new RecordManager();
				}
				return instance;
			}
		}
		
        public bool Initialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// Loading finishes through callbacks: the best-times file is loaded only once the recent
        /// list is ready, and initialized becomes true at the end of that chain. recentRecords and
        /// bestTimeRecordDictionary stay null until their loads complete, so the round methods need
        /// this chain to have finished first.
        /// </summary>
        public void Initialize()
		{
            if(!initialized)
            {
                LoadRecordsList(RECENT_RECORDS_FILENAME,
                    delegate()
                    {
                        // Trimming and purging happen before best times load, so the list is
                        // sorted newest first from the start.
                        EnforceRecordLimit(recentRecords, NUM_RECENT_RECORDS_TO_KEEP);
                        PurgeInvalidRecords(recentRecords);
                        LoadBestTimeRecords(BEST_TIME_RECORDS_FILENAME, delegate()
                        {
                            initialized = true;
                            PrintRecordsSummary();
                        });
                    }
                );
            }
        }
        
        /// <summary>
        /// Logs every non-null recent record and tallies defused and exploded results. Records with
        /// any other result are logged but not counted.
        /// </summary>
        protected void PrintRecordsSummary()
        {
            int recordCount = recentRecords.Count;
            int successCount = 0;
            int explodeDueToStrikeCount = 0;
            int explodeDueToTimeCount = 0;

            logger.InfoFormat("{0} recent records found:", recordCount);
            foreach(GameRecord record in recentRecords)
            {
                if(record != null)
                {        
                    if(record.Result == GameResultEnum.Defused)
                    {
                        successCount++;
                    }
                    else if(record.Result == GameResultEnum.ExplodedDueToStrikes)
                    {
                        explodeDueToStrikeCount++;
                    }
                    else if(record.Result == GameResultEnum.ExplodedDueToTime)
                    {
                        explodeDueToTimeCount++;
                    }

                    PrintRecord(record);
                }
            }
            
            logger.InfoFormat("Recent Record Summary: Success: {0} ExplodeDueToStrikes: {1} ExplodeDueToTime: {2}", successCount, explodeDueToStrikeCount, explodeDueToTimeCount);
            
            logger.InfoFormat("{0} Best Time records found:", bestTimeRecordDictionary.Count);
            foreach(GameRecord record in bestTimeRecordDictionary.Values)
            {
                PrintRecord(record);
            }
        }

        protected void PrintRecord(GameRecord record)
        {
            if(record != null && record.MissionID != null)
            {
                // Freeplay records take module count and flags from their stored settings, because
                // the shared freeplay mission ID says nothing about the bomb. Other records look
                // up their mission to get the component count.
                if(record.MissionID.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID))
                {
                    if(record.FreeplaySettings != null)
                    {
                        logger.InfoFormat("Record: {0} Mission: {1} Result: {2} Seed: {3} Modules: {4} HasNeedy: {5} IsHardcore: {6} Solved: {7} TimeElapsed: {8}  RealTimeElapsed: {9} Strikes: {10}", 
                            record.RecordID, record.MissionID, record.Result, record.Seed, record.FreeplaySettings.ModuleCount, record.FreeplaySettings.HasNeedy, record.FreeplaySettings.IsHardCore, record.ModuleSolveCount, record.TimeElapsed, record.RealTimeElapsed, record.GetStrikeCount());
                    }
                    else
                    {
                        logger.InfoFormat("Record: {0} Mission: {1} (invalid freeplay settings)", record.RecordID, record.MissionID);
                    }
                }
                else
                {
                    Mission mission = MissionManager.Instance.GetMission(record.MissionID);
                    if(mission != null && mission.GeneratorSetting != null)
                    {
                        logger.InfoFormat("Record: {0} Mission: {1} Result: {2} Seed: {3} Modules: {4} Solved: {5} TimeElapsed: {6}  RealTimeElapsed: {7} Strikes: {8}", 
                            record.RecordID, mission.ID, record.Result, record.Seed, mission.GeneratorSetting.GetComponentCount(), record.ModuleSolveCount, record.TimeElapsed, record.RealTimeElapsed, record.GetStrikeCount());
                    }
                    else
                    {
                        logger.InfoFormat("Record: {0} Mission: {1} (invalid)", record.RecordID, record.MissionID);
                    }
                }
            }
        }

        /// <summary>
        /// Any round still held as current is saved first, but only if something marked the data
        /// dirty. The new record then gets the next ID and joins the list, which is re-sorted
        /// newest first and trimmed.
        /// </summary>
        public void StartNewRound(Mission mission, Bomb bomb, FreeplaySettings fpSettings = null)
        {
            if(null != currentRecord)
            {
                WriteRecordsSaveData();
                currentRecord = null;
            }

            highestRecordID++;
            currentRecord = new GameRecord(mission, bomb, fpSettings);
            currentRecord.RecordID = highestRecordID;
            recentRecords.Add(currentRecord);
            EnforceRecordLimit(recentRecords, NUM_RECENT_RECORDS_TO_KEEP);
        }

        /// <summary>
        /// Returns null when the mission has no best record yet, because TryGetValue leaves the out
        /// value at its default.
        /// </summary>
        public GameRecord GetBestRecordForMission(string missionID)
        {
            GameRecord bestRecord = null;
            
            bestTimeRecordDictionary.TryGetValue(missionID, out bestRecord);
            
            return bestRecord;
        }

		/// <summary>
		/// The comparison is by RecordID, so a record is not the best unless its ID matches,
		/// whatever its other fields hold.
		/// </summary>
		public bool IsBestRecord(GameRecord record)
        {
            GameRecord bestRecord = GetBestRecordForMission(record.MissionID);
			return ( bestRecord != null && bestRecord.RecordID == record.RecordID);
		}

		private void EnforceRecordLimit(List<GameRecord> recordList, int recordLimit)
		{
			// Sorts by RecordID in descending order, newest first, so the trim below drops the
			// oldest records. With 101 records, the one with the lowest ID is removed.
			recordList.Sort((GameRecord r1, GameRecord r2) => r2.RecordID.CompareTo(r1.RecordID));

			if( recordList.Count > recordLimit )
			{
				recordList.RemoveRange(NUM_RECENT_RECORDS_TO_KEEP, recordList.Count - NUM_RECENT_RECORDS_TO_KEEP);
			}
		}

		/// <summary>
		/// Strike and solve updates do not mark the data dirty, so they reach disk only with a
		/// later SetResult or leaderboard change.
		/// </summary>
		public void RecordStrike(StrikeSource strikeSource)
		{
			if (currentRecord != null)
			{
				currentRecord.AddStrike(strikeSource);
			}
		}

		public void RecordModulePass()
		{
			if (currentRecord != null)
			{
				currentRecord.ModuleSolveCount++;
			}
		}

		// Should be called when there are no more missions.
		public void SetResult(GameResultEnum result, float bombTimeElapsed, float realTimeElapsed)
		{
			// Stores the final result and both clocks, and marks the data for saving. Best times
			// are not touched here; FinalizeRound handles them.
			if (currentRecord != null)
			{
				currentRecord.Result = result;
				currentRecord.TimeElapsed = bombTimeElapsed;
                currentRecord.RealTimeElapsed = realTimeElapsed;
                saveRequired = true;
			}
		}

		public void FinalizeRound()
		{
            // This expects StartNewRound to have set a current record.
            if(currentRecord.Result == GameResultEnum.Defused)
            {
                ProgressionManager.Instance.RecordBeatMission(currentRecord.MissionID);  // This ensures that the mission is beaten even if the records file is corrupt.

                GameRecord bestRecord = GetBestRecordForMission(currentRecord.MissionID);
                
                // A new best needs strictly more time remaining, so on a tie the older record
                // stays: 45.2 s left against a stored 45.2 s keeps the stored one.
                if(null == bestRecord || (currentRecord.TimeRemaining > bestRecord.TimeRemaining))
                {
                    bestTimeRecordDictionary.Remove(currentRecord.MissionID); // Old best time for this mission (if one existed) is removed; but only because we're going to replace it with a new one below
                    bestTimeRecordDictionary.Add(currentRecord.MissionID, currentRecord); // New best time for this mission is added.
                }
            }

			if (currentRecord.MissionID == "firsttime" && currentRecord.Result == GameResultEnum.Defused)
			{
				StatsManager.Instance.RecordAchievementUnlock(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB);
			}

            // When the platform allows it, completeness stats for all six sections are recomputed
            // after every round, whatever the result. Otherwise only the section of a defused
            // mission is refreshed, and a negative section index skips even that.
            if(AbstractPlatformUtil.Instance.AllowAchievementsFromSaveData())
            {
                for(int sectionIndex = 1; sectionIndex <= 6; sectionIndex++)
                {
                    UpdateSectionCompleteness(sectionIndex);
                }
            }
            else if(currentRecord.Result == GameResultEnum.Defused)
            {
				int section = MissionManager.Instance.GetSectionIndexForMission(currentRecord.MissionID);

                if(section >= 0)
                {
                    UpdateSectionCompleteness(section);
                }
            }
            
            // Incomplete or other results change neither bomb counter.
            if(currentRecord.Result == GameResultEnum.Defused)
			{
				StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_DEFUSED, 1);
			}
			else if(currentRecord.Result == GameResultEnum.ExplodedDueToStrikes || 
					currentRecord.Result == GameResultEnum.ExplodedDueToTime)
			{
				StatsManager.Instance.RecordStatChange(StatsIDs.STAT_BOMBS_EXPLODED, 1);
			}
            
            if(TournamentManager.Instance.IsActive)
            {
                TournamentManager.Instance.RecordGameResult(currentRecord);
            }
		}

        private void UpdateSectionCompleteness(int sectionIndex)
        {            
			int count, totalCount;
			// Only the solved count is used, and it replaces the section's stat outright, so a
			// repeat call with the same counts leaves the stat unchanged. Indexes outside 1 to 6
			// update nothing.
			MissionManager.Instance.GetSectionCompleteness(sectionIndex, out count, out totalCount);
            switch(sectionIndex)
            {
                case 1:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_THE_BASICS, count);
                break;
                
                case 2:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_MODERATE, count);
                break;
                
                case 3:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_NEEDY, count);
                break;
                
                case 4:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_CHALLENGING, count);
                break;
                
                case 5:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_EXTREME, count);
                break;
                
                case 6:
                StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_EXOTIC, count);
                break;
            }
        }

        /// <summary>
        /// Stores the rank on the mission's best record only. When the mission has no best record,
        /// nothing changes and an error is logged.
        /// </summary>
        public void RecordLeaderboardRank(string missionID, int rank)
        {
            GameRecord bestRecord = GetBestRecordForMission(missionID);
            if(bestRecord != null)
            {
                bestRecord.LeaderboardRank = rank;
                saveRequired = true;
            }
            else
            {
                logger.ErrorFormat("Tried to RecordLeaderboardRank for missionID {0} but there is no best record for that mission", missionID);
            }
        }

        public void RecordLeaderboardSubmission(string missionID)
        {
            GameRecord bestRecord = GetBestRecordForMission(missionID);
            if(bestRecord != null)
            {
                // The rank only moves from not-submitted to submitted-unknown, so a rank already
                // stored by RecordLeaderboardRank is not overwritten by a resubmission.
                if(bestRecord.LeaderboardRank == GameRecord.LEADERBOARD_RANK_NOT_SUBMITTED)
                {
                    bestRecord.LeaderboardRank = GameRecord.LEADERBOARD_RANK_SUBMITTED_RANK_UNKNOWN;
                    saveRequired = true;
                }
            }
            else
            {
                logger.ErrorFormat("Tried to RecordLeaderboardSubmission for missionID {0} but there is no best record for that mission", missionID);
            }
        }
        
        public void WriteRecordsSaveData()
        {
            if(saveRequired)
            {
				// Both files are written each time, and the flag is cleared only after both Save
				// calls return.
				AbstractFileUtility.Instance.Save<GameRecord[]>(RECENT_RECORDS_FILENAME, recentRecords.ToArray(), true);
				AbstractFileUtility.Instance.Save<SerializableDictionary<string, GameRecord>>(BEST_TIME_RECORDS_FILENAME, bestTimeRecordDictionary, true);
                saveRequired = false;
            }
        }

        protected void LoadRecordsList(string filename, Action onComplete)
        {
            logger.InfoFormat("Loading records from {0}...", filename);
            
            AbstractFileUtility.Instance.LoadFile<GameRecord[]>(filename, true, delegate(GameRecord[] recordArray, bool success)
            {
                if(success)
                {
                    // A failed load starts an empty list instead of leaving it null, so later Add
                    // and Sort calls work on a first run.
                    recentRecords = new List<GameRecord>(recordArray);
                }
                else
                {
                    logger.Info("No records found.");
                    recentRecords = new List<GameRecord>();
                }

                foreach (GameRecord record in recentRecords)
                {
                    // This keeps highestRecordID at the largest loaded ID so that new IDs stay
                    // above every stored one. An empty list leaves it unchanged.
                    if (record.RecordID >= highestRecordID)
                    {
                        highestRecordID = record.RecordID;
                    }
                }

                if(null != onComplete)
                {
                    onComplete();
                }
            });
        }

        protected void LoadBestTimeRecords(string filename, Action onComplete)
        {
            logger.InfoFormat("Loading best time records from {0}...", filename);
            
            AbstractFileUtility.Instance.LoadFile<SerializableDictionary<string, GameRecord>>(filename, true, delegate(SerializableDictionary<string, GameRecord> result, bool success)
            {
                if(success)
                {
                    // On failure, an empty dictionary stands in for the missing data, so lookups
                    // simply find no best record.
                    bestTimeRecordDictionary = result;
                }
                else
                {
                    logger.Info("No best time records found.");
                    bestTimeRecordDictionary = new SerializableDictionary<string, GameRecord>();
                }
                
                if(null != onComplete)
                {
                    onComplete();
                }
            });
        }
        
		protected void PurgeInvalidRecords(List<GameRecord> recordList)
		{
			// Drops every record whose MissionID equals the invalid-mission marker and logs how
			// many were removed.
			int removeCount = recordList.RemoveAll(rec => rec.MissionID == Mission.INVALID_MISSION_ID);
            if(removeCount > 0)
            {
				logger.InfoFormat("Removed {0} invalid records.", removeCount);
            }
		}

        public GameRecord GetCurrentRecord()
        {
            return currentRecord;
        }
	}
}
