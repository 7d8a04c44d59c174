/*
 * Submits the player's best unreported score for each mission to the leaderboard, one request at a
 * time. SubmitAllUnreportedScores gathers every non-null mission ID, plus mod mission names when
 * the services support leaderboard creation and mods are enabled, and then starts the chain.
 * MakeNextSubmitRequest takes IDs from the end of the list and hands a LeaderboardSubmitRequest to
 * the mediator. That request's completion event moves on to the next ID, while its error event
 * ends the run. lastRequest holds the request in flight so that Cleanup can detach the handlers
 * from it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using log4net;

namespace Assets.Scripts.Leaderboards
{
    public class LeaderboardBulkSubmissionWorker
    {
        protected static ILog logger = LogManager.GetLogger(typeof(LeaderboardBulkSubmissionWorker));

        protected List<string> RemainingMissionIDs;

        protected LeaderboardSubmitRequest lastRequest;

        public void SubmitAllUnreportedScores()
        {
            logger.Info( "Submitting all unreported leaderboard scores." );

            // The list is rebuilt on each call, and mod missions are added by their name rather
            // than by an ID.
            RemainingMissionIDs = MissionManager.Instance.MissionDB.Missions.Where(x => x != null).Select(x => x.ID).ToList();

            if(AbstractServices.Instance.LeaderboardCreationSupported() && ModManager.Instance.ModsEnabled)
            {
                foreach (ModMission mod in ModManager.Instance.ModMissions)
                {
                    RemainingMissionIDs.Add(mod.name);
                }
            }

            MakeNextSubmitRequest();
        }

        protected void MakeNextSubmitRequest()
        {
            if(RemainingMissionIDs.Count > 0)
            {
                string nextMissionID = RemainingMissionIDs[RemainingMissionIDs.Count - 1];
                RemainingMissionIDs.Remove( nextMissionID );
                GameRecord nextRecord = RecordManager.Instance.GetBestRecordForMission( nextMissionID );

                // A mission with no record, or whose best record was already submitted, is skipped
                // by moving straight on to the next ID without making a request.
                if(nextRecord != null && !nextRecord.SubmittedToLeaderboard)
                {
                    lastRequest = new LeaderboardSubmitRequest( this, nextMissionID, nextRecord.LeaderboardScore );
                    lastRequest.OnLeaderboardError += Request_OnLeaderboardError;
                    lastRequest.OnSubmitComplete += Request_OnSubmitComplete;

                    AbstractServices.Instance.LeaderboardMediator.MakeRequest( lastRequest );
                }
                else
                {
                    MakeNextSubmitRequest();
                }
            }
            else
            {
                logger.Info( "Finished submitting all unreported leaderboard scores." );
            }
        }

        protected void Request_OnSubmitComplete()
        {
            Cleanup();
            MakeNextSubmitRequest();
        }

        protected void Request_OnLeaderboardError()
        {
            // The handlers are detached but MakeNextSubmitRequest is not called, so the remaining
            // IDs stay unsent until SubmitAllUnreportedScores runs again.
            Cleanup();

            logger.Warn("Failed to submit leaderboard score. Not continuing to submit any more.");
        }

        protected void Cleanup()
        {
            if(lastRequest != null)
            {
                lastRequest.OnLeaderboardError -= Request_OnLeaderboardError;
                lastRequest.OnSubmitComplete -= Request_OnSubmitComplete;
                lastRequest = null;
            }
        }
    }
}
