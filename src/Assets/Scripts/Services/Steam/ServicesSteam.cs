using System;
using System.Collections.Generic;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Records;
using log4net;
using Steamworks;
using UnityEngine;
using Assets.Scripts.Stats;

namespace Assets.Scripts.Services.Steam
{
	/// <summary>
	/// Handles various features provided by Steam
	/// </summary>
	public class ServicesSteam : AbstractServices
	{
		protected static ILog logger = LogManager.GetLogger(typeof(ServicesSteam));

		protected bool initialized = false;
		protected bool dataLoaded = false;

		// Stats
		protected CGameID gameID;
		
		private Callback<UserStatsReceived_t> userStatsReceivedCallback;
		
		// Leaderboards
		protected LeaderboardRequest currentLeaderboardRequest;

		protected CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
		protected CallResult<LeaderboardScoreUploaded_t> leaderboardUploadResult;
		protected CallResult<LeaderboardScoresDownloaded_t> leaderboardScoresDownloadedResult;

		protected SteamLeaderboard_t steamLeaderboard;
		
		// Constants
		protected static readonly string LEADERBOARD_ERROR_LOAD = "Failed to load leaderboard.";
		protected static readonly string LEADERBOARD_ERROR_SUBMIT = "Failed to submit to leaderboard.";
		
		public override bool SupportsBulkLeaderboardSubmission()
		{
			return true;
		}

		public override void Initialize()
		{
			base.Initialize();
			
			if (!initialized)
			{
				initialized = true;

				// Creating the SteamManager component is what starts Steamworks, so
				// SteamManager.Initialized is read only after this line. The initialized flag
				// keeps a second call from adding another manager object.
				new GameObject("Steamworks.NET SteamManager").AddComponent<SteamManager>();

				if (SteamManager.Initialized)
				{
					logger.InfoFormat("Steamworks.NET is initialized. Now logged in as {0}!", SteamFriends.GetPersonaName());
				}
				else
				{
					logger.Warn("STEAM HAS FAILED TO INITIALIZE. All steam features will be disabled for this game session. This likely means that the game was launched with Steam not running.");
				}
			}
		}

		public override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (!dataLoaded)
			{
				dataLoaded = true;

				if (SteamManager.Initialized)
				{
					// The app id is kept so OnUserStatsReceived can drop stats callbacks that
					// belong to any other game id.
					gameID = new CGameID(SteamUtils.GetAppID());
					
					// Stats:
					StatsManager.Instance.OnStatChanged += StatChangedEvent;
					StatsManager.Instance.OnAchievementUnlocked += AchievementUnlockedEvent;

					// Request that the stats and achievements are saved to Steam servers on exit.
					StatsManager.Instance.OnSyncWithServers += SyncWithServers;
					
					// Also sync with servers when we want the user to see the achievements page.
					StatsManager.Instance.OnDisplayAchievements += SyncWithServers;
					
					// The callback object has to live in a field, because Steamworks.NET stops
					// delivering to a callback once it is collected.
					userStatsReceivedCallback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
					
					// Leaderboards
					LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFind);
					leaderboardUploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardUploaded);
					leaderboardScoresDownloadedResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);

					// Request a fetch of the current stats and achievements, which should allow us to get values before the user can unlock an achievement or modify a stat.
					bool success = SteamUserStats.RequestCurrentStats();

					if (!success)
					{
						logger.ErrorFormat("Failed to request current stats from Steam! What does this mean? I don't know!");
					}
				}
			}
		}

		/// <summary>
		/// Called when we recieve the current stats from Steam that we requested.
		/// Note that for some reason Callback gets the return type of UserStatsReceived_t and CallResult gets the parameter type, the opposite-ish of what's used by LeaderboardFindResult
		/// </summary>
		/// <param name="param"></param>
		protected void OnUserStatsReceived(UserStatsReceived_t param)
		{
			logger.InfoFormat("Received user stats from Steam for game id {0}", param.m_nGameID);
			
			if ((ulong)gameID == param.m_nGameID)
			{
				if (param.m_eResult == EResult.k_EResultOK)
				{
					// Look at each achievement and stat, and see if Steam has an existing value for it.
					// Comapre that value with what we have locally, which will either update our local value (if Steam has it) or replace their value with ours.
					// This will prevent the achievements from being reset or values reset when the player starts the game on a new computer that is offline.

					// The order is important here. If we happen to have achievements/stats over and which were not updated on the server,
					// do not unlock them or increment them via the normal channels locally. We want the player to have exactly the latest stats available,
					// to show flair to their friends. If we unlocked them locally, then the player will miss out on bragging rights.
					foreach (KeyValuePair<string, AchievementInfo> kvp in StatsIDs.AchievementInfo)
					{
						bool wasAchievementUnlockedLocal = StatsManager.Instance.GetAchievementUnlocked(kvp.Key);

						bool isUnlockedRemote = false;
						bool foundAchievement = false;
						
						foundAchievement = SteamUserStats.GetAchievement(kvp.Key, out isUnlockedRemote);

						// Steam has the unlock but the local record does not, so the unlock is
						// copied locally. StatProgress achievements are skipped here, because
						// recording an unlock would add one to their progress.
						if (foundAchievement && isUnlockedRemote == true && !wasAchievementUnlockedLocal)
						{
							logger.InfoFormat("Steam achievement id {0} was unlocked remotely but is not unlocked locally. Recording unlock locally...", kvp.Key);
							// If an achievement's type is set to anything besides OneTime, don't simulate an unlock since it will add one (e.g. StatProgess type achievements)
							if (StatsIDs.AchievementInfo[kvp.Key].Type != AchievementType.StatProgress)
							{
								// If the unlocked flag bit remote is set, but we don't have it un-set locally, simulate an unlock
								StatsManager.Instance.RecordAchievementUnlock(kvp.Key);
							}
						}
						else if (wasAchievementUnlockedLocal)
						{
							// This branch is also taken when Steam does not know the id at all.
							// Re-recording an unlock that is already local resends it to Steam
							// through AchievementUnlockedEvent.
							if ((isUnlockedRemote == false || foundAchievement == false) && StatsIDs.AchievementInfo[kvp.Key].Type != AchievementType.StatProgress)
							{
								logger.InfoFormat("Steam achievement id {0} was unlocked locally but might not be unlocked remotely. Recording unlock again just to make sure Steam is synced up...", kvp.Key);
								// If we unlocked an achievement locally earlier, but Steam doesn't have it for some reason, simulate an unlock
								StatsManager.Instance.RecordAchievementUnlock(kvp.Key);
							}
						}
					}

					// Stats
					foreach (KeyValuePair<string, StatInfo> kvp in StatsIDs.StatInfo)
					{
						int currentStatValueLocal = StatsManager.Instance.GetStatIntValue(kvp.Key);
						int returnedValueRemote = 0;
						bool returnRemote = SteamUserStats.GetStat(kvp.Key, out returnedValueRemote);

						// If someone raised a stat on another computer, take the larger remote value locally
						if (returnRemote && returnedValueRemote > currentStatValueLocal)
						{	
							logger.InfoFormat("Replacing stat value {0} with larger remote value {1}", kvp.Key, returnedValueRemote);
							StatsManager.Instance.ReplaceStatValue(kvp.Key, returnedValueRemote);
						}
						// Otherwise, if we have a larger value locally, or the value doesn't exist remotely, send the greater local value to the Steam servers
						else if ((returnRemote && currentStatValueLocal > returnedValueRemote) || (returnRemote == false))
						{
							logger.InfoFormat("Replacing stat value {0} with larger local value {1}", kvp.Key, currentStatValueLocal);
							StatsManager.Instance.ReplaceStatValue(kvp.Key, currentStatValueLocal);
						}
					}

					logger.Info("Finished merging existing stats and achievements");

					// Now that we have verified the stats/achievements on the server, display any pending achievements.
					StatsManager.Instance.DisplayNewAchievements();
				}
				else
				{
					logger.InfoFormat("RequestStats - failed, {0}", param.m_eResult);
				}
			}
		}

		protected void StatChangedEvent(string statsID, StatData statData)
		{
			// SetStat only changes Steam's local cache. Nothing reaches the server until
			// SyncWithServers calls StoreStats.
			bool success = SteamUserStats.SetStat(statsID, statData.IntValue);

			if (success)
			{
				logger.InfoFormat("Successfully submitted stat id {0} change to int value {1} to Steam. This has not yet been synced to their server, though.", statsID, statData.IntValue);
			}
			else
			{
				logger.ErrorFormat("Failed to submitted stat id {0} change to int value {1} to Steam.", statsID, statData.IntValue);			
			}
		}

		protected void AchievementUnlockedEvent(string achievementID, bool firstTime)
		{
			// Only OneTime achievements are set directly. Unknown ids and other types are logged
			// and never sent to Steam.
			if (StatsIDs.AchievementInfo.ContainsKey(achievementID) && StatsIDs.AchievementInfo[achievementID].Type == AchievementType.OneTime)
			{
				// We have to use SetAchievement instead of IndicateAchievementProgress, since the Steam SDK doesn't allow achievements for DLC unlocks (or at least not always)
				bool success = SteamUserStats.SetAchievement(achievementID);

				if (success == true)
				{
					logger.InfoFormat("Successfully submitted achievement unlock to Steam. This has not yet been synced to their server, though.");
				}
				else
				{
					logger.ErrorFormat("Failed to submit achievement unlock to Steam.");
				}
			}
			else
			{
				logger.InfoFormat("Choosing not to send achivement unlock to steam because achivement id {0} is not AchievementType.OneTime (or there is no achivement info for this id)", achievementID);
			}
		}

		/// <summary>
		/// Resync with the server for a local leaderboard submit or similar.
		/// </summary>
		protected void SyncWithServers()
		{
			// Request that our stats/achievements be stored on the Steam servers.
			bool success = SteamUserStats.StoreStats();
			
			if(success == true)
			{
				logger.Info("Sent request to store stats to Steam.");
			}
			else
			{
				logger.Warn("Failed to send request to store stats to Steam. This might mean that there were no changes???");				
			}
		}
		
		//---Mod Support----
		public override List<string> GetModFolders()
		{
			List<string> modPaths = new List<string>();

			if (SteamManager.Initialized)
			{
				uint subscribedCount = SteamUGC.GetNumSubscribedItems();
				PublishedFileId_t[] subscribedItems = new PublishedFileId_t[subscribedCount];
				// Only the count Steam actually returns is walked, since it can be smaller than
				// the size of the array.
				uint returnedCount = SteamUGC.GetSubscribedItems(subscribedItems, subscribedCount);

				for (int i = 0; i < returnedCount; i++)
				{
					ulong sizeOnDisk = 0UL;
					string folder = string.Empty;
					// The folder buffer is capped at 1024 characters, so a longer install path may
					// come back cut short.
					uint folderSize = 1024u;
					bool legacyItem = false;
					bool installed = SteamUGC.GetItemInstallInfo(subscribedItems[i], out sizeOnDisk, out folder, folderSize, out legacyItem);

					if (folder != null)
					{
						if (installed)
						{
							bool needsUpdate;
							bool isDownloading;
							ulong bytesDownloaded;
							ulong bytesTotal;
							bool hasUpdateInfo = SteamUGC.GetItemUpdateInfo(subscribedItems[i], out needsUpdate, out isDownloading, out bytesDownloaded, out bytesTotal);

							// A mod is listed only when it is installed, its update info is
							// available, and it is not downloading right now. This keeps partly
							// written folders out of the list.
							if (hasUpdateInfo && !isDownloading)
							{
								modPaths.Add(folder);
							}
						}
					}
				}
			}

			return modPaths;
		}

		//---LEADERBOARD---
		public override bool LeaderboardsAvailable()
		{
			return SteamManager.Initialized;
		}

		public override bool LeaderboardsSupported()
		{
			return true;
		}

		public override bool LeaderboardCreationSupported()
		{
			return true;
		}

		public override void ExecuteLeaderboardRequest(LeaderboardRequest request)
		{
			if (!SteamManager.Initialized)
			{
				logger.Warn("Steam service is not initialized. Failed to execute leaderboard request. (Likely because Steam is not running.)");
				IgnoreLeaderboardRequest(request);
				return;
			}

			// Only one request is in flight at a time, because the Steam call results report back
			// through the shared currentLeaderboardRequest. A second request is completed straight
			// away without running.
			if (currentLeaderboardRequest != null)
			{
				logger.ErrorFormat("ExecuteLeaderboardRequest: trying to execute leaderboard request, but we're in the middle of executing a different one {0}", currentLeaderboardRequest);
				IgnoreLeaderboardRequest(request);
				return;
			}

			logger.Info("ExecuteLeaderboardRequest");
			currentLeaderboardRequest = request;

			LeaderboardListRequest listRequest;
			LeaderboardSubmitRequest submitRequest;
			// This may complete the request already, for example when the response is ignored or
			// the request type is unknown. In that case no Steam call is made.
			bool aborted = AbortIfIgnored(false, out listRequest, out submitRequest, false);

			if (!aborted)
			{
				if (listRequest != null)
				{
					try
					{
						logger.InfoFormat("ExecuteLeaderboardRequest: Making SteamUserStats.FindOrCreateLeaderboard request for missionID {0}.", listRequest.MissionID);
						
						//FindOrCreateLeaderboard
						SteamAPICall_t steamApiCall = SteamUserStats.FindOrCreateLeaderboard(listRequest.MissionID, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
						
						// If the steamApiCall is k_uAPICallInvalid, that means there was a local error...
						if (steamApiCall != SteamAPICall_t.Invalid)
						{
							// The answer comes back later through OnLeaderboardFind, which keeps
							// currentLeaderboardRequest set until then.
							LeaderboardFindResult.Set(steamApiCall);
						}
						else
						{
							logger.Error("ExecuteLeaderboardRequest: FindOrCreateLeaderboard call failed.");
							// because something isn't working just return the best I have locally
							listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
							LeaderboardRequestCompleted();
						}
					}
					catch (Exception e)
					{
						logger.ErrorFormat("ExecuteLeaderboardRequest: FindOrCreateLeaderboard call failed with exception: {0}", e.Message);						
						// because something isn't working just return the best I have locally
						listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
						LeaderboardRequestCompleted();
					}
				}
				else if (submitRequest != null)
				{
					try
					{
						logger.InfoFormat("ExecuteLeaderboardRequest: Making SteamUserStats.FindOrCreateLeaderboard request for missionID {0}.", submitRequest.MissionID);

						//FindOrCreateLeaderboard
						SteamAPICall_t steamApiCall = SteamUserStats.FindOrCreateLeaderboard(submitRequest.MissionID, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
						
						// If the steamApiCall is k_uAPICallInvalid, that means there was a local error...
						if (steamApiCall != SteamAPICall_t.Invalid)
						{
							LeaderboardFindResult.Set(steamApiCall);
						}
						else
						{
							logger.Error("ExecuteLeaderboardRequest: FindOrCreateLeaderboard call failed.");
							// because something isn't working just return the best I have locally
							submitRequest.LeaderboardError();
							LeaderboardRequestCompleted();
						}
					}
					catch (Exception e)
					{
						logger.ErrorFormat("ExecuteLeaderboardRequest: FindOrCreateLeaderboard call failed with exception: {0}", e.Message);						
						// because something isn't working just return the best I have locally
						submitRequest.LeaderboardError();
						LeaderboardRequestCompleted();	
					}
				}
			}
		}

		/// <summary>
		/// While executing a leaderboard request, the response was ignored, and we're done. Complete the request properly here.
		/// </summary>
		/// <param name="request"></param>
		protected virtual void IgnoreLeaderboardRequest(LeaderboardRequest request)
		{
			// Signal leaderboard mediator that this request is complete
			leaderboardMediator.RequestComplete(request);
			return;
		}

		/// <summary>
		/// A leaderboard request is complete. Wind down and signal back to the mediator.
		/// </summary>
		protected virtual void LeaderboardRequestCompleted()
		{
			// done with request
			LeaderboardRequest completedRequest = currentLeaderboardRequest;
			currentLeaderboardRequest = null;

			// Signal leaderboard mediator that this request is complete
			leaderboardMediator.RequestComplete(completedRequest);
			logger.Info("LeaderboardRequestCompleted");
		}

		/// <summary>
		/// Shortcut to standardize how we deal with abort.
		/// 
		/// Outputs out params to pass to listRequest.LeaderboardError and submitRequest.LeaderboardError. Also forces our request complete state.
		/// </summary>
		/// <param name="hasSubmittedScore"></param>
		/// <param name="listRequest"></param>
		/// <param name="submitRequest"></param>
		/// <param name="errorOnUnkonwnRequestType"></param>
		/// <returns></returns>
		protected bool AbortIfIgnored(bool hasSubmittedScore, out LeaderboardListRequest listRequest, out LeaderboardSubmitRequest submitRequest, bool errorOnUnkonwnRequestType=true)
		{
			bool success = false;

			listRequest = null;
			submitRequest = null;

			listRequest = currentLeaderboardRequest as LeaderboardListRequest;

			// If request is a LeaderboardListRequest
			if (listRequest != null)
			{
				// If we've got a LeaderboardListRequest and the mediator has indicated that we should ignore the request because the state changed, 
				// we'll get the local high score and tell it we are done.
				// Or if the player has server side scores disabled, we will still do a submit.
				// BUT WE DON'T WANT TO DO _EVERY_ OTHER SUBMIT (FOR FACE BECAUSE IT LAGS ON CONNECTION)
				if ((currentLeaderboardRequest.ResponseIgnored == true && listRequest.SubmitScore == false) || (currentLeaderboardRequest.ResponseIgnored == true && listRequest.SubmitScore == true && hasSubmittedScore == true))
				{
					logger.Info("AbortIfIgnored: completing request because it's ignored and we aren't requesting a score registration.");
					LeaderboardRequestCompleted();
					success = true;
				}
			}
			else
			{
				// If request is a LeaderboardSubmitRequest
				submitRequest = currentLeaderboardRequest as LeaderboardSubmitRequest;
				if (submitRequest != null)
				{
					// If we've got a LeaderboardSubmitRequest and the mediator has indicated that we should ignore the request because the state changed, 
					// we'll get the local high score and tell it we are done.
					if (currentLeaderboardRequest.ResponseIgnored)
					{
						LeaderboardRequestCompleted();
						success = true;
					}
				}
				else
				{
					if (errorOnUnkonwnRequestType)
					{
						logger.Error("AbortIfIgnored: currentLeaderboardRequest is not of type LeaderboardListRequest");
					}

					// Bad request; just complete it
					LeaderboardRequestCompleted();
					success = true;
				}
			}
			
			return success;
		}

		/// <summary>
		/// Found the leaderboard on the server.
		/// </summary>
		/// <param name="pCallback"></param>
		/// <param name="ioFailure"></param>
		protected void OnLeaderboardFind(LeaderboardFindResult_t pCallback, bool ioFailure)
		{
			LeaderboardListRequest listRequest;
			LeaderboardSubmitRequest submitRequest;
			// The mediator may have ignored the request while the Steam call was running, so this
			// is checked again on every callback.
			bool ignored = AbortIfIgnored(false, out listRequest, out submitRequest, false);

			if (!ignored)
			{
				if (listRequest != null)
				{
					// see if we found leader board
					if (pCallback.m_bLeaderboardFound != 0 && !ioFailure)
					{
						// if we did, get a handle to it
						steamLeaderboard = pCallback.m_hSteamLeaderboard;

						// if we have a new high score, submit it to Steam
						bool mustSubmit = listRequest.SubmitScore;
						int newScore = listRequest.NewScore;
						// if no new score is pending, submit the best local record for this mission instead
						if (mustSubmit == false)
						{
							GameRecord previousBestRecord = RecordManager.Instance.GetBestRecordForMission(listRequest.MissionID);
							if (previousBestRecord != null)
							{
								mustSubmit = true;
								newScore = previousBestRecord.LeaderboardScore;
							}
						}
						
						// Cheat prevention: Check to see if score is higher than mission start time (which is the maximum provided score that we'll accept)
						// or negative.
						if (!LeaderboardCommon.IsScoreValid(newScore, listRequest.MissionID))
						{
							logger.ErrorFormat("OnLeaderboardFind: Attempting to submit score that is higher than the start time of the mission or negative. Score {0} missionID: {1}", newScore, listRequest.MissionID);
							mustSubmit = false;
						}
						
						if (mustSubmit)
						{
							// If we've got a new high score, submit it to Steam
							try
							{
								logger.Info("OnLeaderboardFind: Making SteamUserStats.UploadLeaderboardScore request.");
								
								//uploadLeaderboardScore
								SteamAPICall_t steamApiCall = SteamUserStats.UploadLeaderboardScore(steamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, newScore, null, 0);
								
								// If the steamApiCall is k_uAPICallInvalid, that means there was a local error...
								if (steamApiCall != SteamAPICall_t.Invalid)
								{
									leaderboardUploadResult.Set(steamApiCall);
								}
								else
								{
									logger.Error("OnLeaderboardFind: UploadLeaderboardScore call failed.");
									// because something isn't working just return the best I have locally
									listRequest.LeaderboardError(LEADERBOARD_ERROR_SUBMIT);
									LeaderboardRequestCompleted();
								}
							}
							catch (Exception e)
							{
								logger.ErrorFormat("OnLeaderboardFind: UploadLeaderboardScore call failed with exception: {0}", e.Message);														
								// because something isn't working just return the best I have locally
								listRequest.LeaderboardError(LEADERBOARD_ERROR_SUBMIT);
								LeaderboardRequestCompleted();
							}
						}
						else
						{
							// if not, just get the list from the server...
							logger.Info("OnLeaderboardFind: Making SteamUserStats.DownloadLeaderboardEntries request.");
														
							DownloadLeaderboardEntries(listRequest);
						}
					}
					else
					{
						logger.Error("OnLeaderboardFind: Could not find leaderboard.");
						listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
						LeaderboardRequestCompleted();						
					}				
				}
				else if (submitRequest != null)
				{
					// see if we found leader board
					if (pCallback.m_bLeaderboardFound != 0 && !ioFailure)
					{
						// if we did, get a handle to it
						steamLeaderboard = pCallback.m_hSteamLeaderboard;				

						int newScore = submitRequest.NewScore;

						// Cheat prevention: Check to see if score is higher than mission start time (which is the maximum provided score that we'll accept)
						if (!LeaderboardCommon.IsScoreValid(newScore, submitRequest.MissionID))
						{
							logger.ErrorFormat("OnLeaderboardFind: Attempting to submit score that is higher than the start time of the mission. Score {0} missionID: {1}", newScore, submitRequest.MissionID);
							submitRequest.LeaderboardError();
							LeaderboardRequestCompleted();							
						}
						else
						{
							// If we've got a new high score, submit it to Steam
							try
							{
								logger.Info("OnLeaderboardFind: Making SteamUserStats.UploadLeaderboardScore request.");

								//uploadLeaderboardScore
								SteamAPICall_t steamApiCall = SteamUserStats.UploadLeaderboardScore(steamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, newScore, null, 0);

								// If the steamApiCall is k_uAPICallInvalid, that means there was a local error...
								if (steamApiCall != SteamAPICall_t.Invalid)
								{
									leaderboardUploadResult.Set(steamApiCall);
								}
								else
								{
									logger.Error("OnLeaderboardFind: UploadLeaderboardScore call failed.");
									// because something isn't working just return the best I have locally
									submitRequest.LeaderboardError();
									LeaderboardRequestCompleted();
								}
							}
							catch (Exception e)
							{
								logger.ErrorFormat("OnLeaderboardFind: UploadLeaderboardScore call failed with exception: {0}", e.Message);
								// because something isn't working just return the best I have locally
								submitRequest.LeaderboardError();
								LeaderboardRequestCompleted();
							}
						}
					}
					else
					{
						logger.Error("OnLeaderboardFind: Could not find leaderboard.");
						submitRequest.LeaderboardError();
						LeaderboardRequestCompleted();	
					}
				}
			}
		}
		
		/// <summary>
		/// Called when we upload a leaderboard score. Update the player's global rank, and get the leaderboard.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="ioFailure"></param>
		protected void OnLeaderboardUploaded(LeaderboardScoreUploaded_t result, bool ioFailure)
		{
			// If a new global rank was returned, store the player's best global rank on their record
			if (result.m_nGlobalRankNew != 0 && result.m_bSuccess == 1 && !ioFailure)
			{
				// Record the best leaderboard rank to the player's local records
				RecordManager.Instance.RecordLeaderboardRank(currentLeaderboardRequest.MissionID, result.m_nGlobalRankNew);
				
				logger.InfoFormat("Recorded rank of {0} to user record for mission {1}", result.m_nGlobalRankNew, currentLeaderboardRequest.MissionID);
			}
			
			LeaderboardListRequest listRequest;
			LeaderboardSubmitRequest submitRequest;
			bool ignored = AbortIfIgnored(false, out listRequest, out submitRequest, false);

			if (!ignored)
			{
				if (listRequest != null)
				{
					if (result.m_bSuccess == 1 && !ioFailure)
					{
						logger.Info("OnLeaderboardUploaded: Making SteamUserStats.DownloadLeaderboardEntries request.");
						DownloadLeaderboardEntries(listRequest);
					}
					else
					{
						logger.Error("OnLeaderboardUploaded: Failed to upload score.");
						listRequest.LeaderboardError(LEADERBOARD_ERROR_SUBMIT);
						LeaderboardRequestCompleted();
					}
				}
				else if (submitRequest != null)
				{
					if (result.m_bSuccess == 1 && !ioFailure)
					{
						logger.Info("OnLeaderboardUploaded: Upload sucessful.");
						submitRequest.SubmitComplete();
					}
					else
					{
						logger.Error("OnLeaderboardUploaded: Failed to upload score.");
						submitRequest.LeaderboardError();
					}
					
					// A submit request is completed on both success and failure, and it never
					// downloads entries.
					LeaderboardRequestCompleted();
				}
			}
		}

		/// <summary>
		/// Requests the leaderboard entries from Steam server.
		/// </summary>
		/// <param name="listRequest"></param>
		protected void DownloadLeaderboardEntries(LeaderboardListRequest listRequest)
		{
			try
			{
				// download the data.  we have to specifically set this all the time
				ELeaderboardDataRequest dataRequest = listRequest.FriendsOnly ? ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends : ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;

				// The end rank is inclusive. For example, a start of -4 and 10 entries to show
				// gives an end of 5, which is 10 ranks in all.
				int maximumRankToDownload = LeaderboardCommon.START_RANK_RELATIVE + LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW - 1;
						
				//downloadLeaderboardEntries
				SteamAPICall_t steamApiCall = SteamUserStats.DownloadLeaderboardEntries(steamLeaderboard, dataRequest, LeaderboardCommon.START_RANK_RELATIVE, maximumRankToDownload);
						
				// If the steamApiCall is k_uAPICallInvalid, that means there was a local error...
				if (steamApiCall != SteamAPICall_t.Invalid)
				{
					leaderboardScoresDownloadedResult.Set(steamApiCall);
				}
				else
				{
					logger.Error("DownloadLeaderboardEntries: DownloadLeaderboardEntries call failed.");
					// because something isn't working just return the best I have locally
					listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
					LeaderboardRequestCompleted();
				}
			}
			catch (Exception e)
			{
				logger.ErrorFormat("DownloadLeaderboardEntries: DownloadLeaderboardEntries call failed with exception: {0}", e.Message);										
				listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
				LeaderboardRequestCompleted();
			}
		}

		/// <summary>
		/// Called when we download (us friends) leaderboard scores from the leaderboard on the Steam servers.
		/// </summary>
		/// <param name="result"></param>
		/// <param name="ioFailure"></param>
		protected void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t result, bool ioFailure)
		{
			LeaderboardListRequest listRequest;
			LeaderboardSubmitRequest submitRequest;
			bool ignored = AbortIfIgnored(false, out listRequest, out submitRequest, false);

			if (!ignored)
			{
				if (listRequest != null)
				{
					if (ioFailure == false)
					{
						try
						{
							// get users steamid.  We need to know this to identify the user in the entry's we get back
							CSteamID steamIdMe = SteamUser.GetSteamID();

							List<LeaderboardEntry> columnFixedLeaderboardList = new List<LeaderboardEntry>(LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW);
							
							// Each entry is read by its index from the downloaded handle. Passing
							// null with 0 skips the per-entry details.
							for (int index = 0; index < result.m_cEntryCount; index++)
							{
								LeaderboardEntry_t entry;
								//get specific entry
								SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, index, out entry, null, 0);
								LeaderboardEntry newEntry = new LeaderboardEntry()
								                            {
									                            Score = entry.m_nScore,
																Rank = entry.m_nGlobalRank
								                            };

								newEntry.IsMe = (entry.m_steamIDUser == steamIdMe);
								
								if (newEntry.IsMe == true)
								{
									newEntry.Name = SteamFriends.GetPersonaName();
								}
								else
								{
									// The name comes from the local friends cache, so players who
									// are not friends may show with a name that is not complete.
									newEntry.Name = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
								}

								columnFixedLeaderboardList.Add(newEntry);
							}

							LeaderboardCommon.SortAndTrimEntries(columnFixedLeaderboardList);

							// This is the total number of entries on the leaderboard, not just
							// those downloaded, and it is passed along for display.
							int totalNumberOfScores = SteamUserStats.GetLeaderboardEntryCount(steamLeaderboard);
							listRequest.RecievedLeaderboard(columnFixedLeaderboardList, totalNumberOfScores);
							
							LeaderboardRequestCompleted();
						}
						catch (Exception e)
						{
							logger.ErrorFormat("OnLeaderboardScoresDownloaded: Could not retreive leaderboard scores with exception: {0}", e.Message);
							listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);
							LeaderboardRequestCompleted();
						}
					}
					else
					{
						logger.Error("OnLeaderboardScoresDownloaded: Could not download leaderboard scores.");
						listRequest.LeaderboardError(LEADERBOARD_ERROR_LOAD);	
						LeaderboardRequestCompleted();
					}
				}
				else if (submitRequest != null)
				{
					// Here the request is left without being completed, so
					// currentLeaderboardRequest stays set.
					logger.Error("OnLeaderboardScoresDownloaded: currentLeaderboardRequest is of type LeaderboardSubmitRequest, which should never happen.");
				}
			}
		}
	}
}
