/*
 * Leaderboard request that fetches the entries for a mission, optionally friends-only, and can
 * carry a score to submit along with the fetch. The two public constructors choose between a plain
 * fetch and a fetch with a score by going through the protected one. Results and failures come
 * back through RecievedLeaderboard and LeaderboardError, which pass them on to subscribers unless
 * the response was marked ignored.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Leaderboards
{
    public class LeaderboardListRequest : LeaderboardRequest
    {
        public delegate void OnLeaderboardErrorEvent( string userFacingReason );
        public delegate void OnRecievedLeaderboardEvent( List<LeaderboardEntry> entries, int totalNumberOnServer );

        public event OnRecievedLeaderboardEvent OnRecievedLeaderboard;
        public event OnLeaderboardErrorEvent OnLeaderboardError;

        public bool FriendsOnly { get; protected set; }
        public bool SubmitScore { get; protected set; }
        public int NewScore { get; protected set; }

        /// <summary>
        /// Plain fetch: SubmitScore is false and NewScore is 0.
        /// </summary>
        public LeaderboardListRequest( object caller, string missionID, bool friendsOnly )
            : this( caller, missionID, friendsOnly, false, 0 )
        {
        }

        public LeaderboardListRequest( object caller, string missionID, bool friendsOnly, int newScore )
            : this( caller, missionID, friendsOnly, true, newScore )
        {
        }

        protected LeaderboardListRequest( object caller, string missionID, bool friendsOnly, bool registerScore, int newScore )
        {
            Caller = caller;
            MissionID = missionID;
            FriendsOnly = friendsOnly;
            SubmitScore = registerScore;
            NewScore = newScore;
            ResponseIgnored = false;
        }

        /// <summary>
        /// The event is raised only if the response has not been ignored and a handler is
        /// subscribed; otherwise the result is dropped without notice.
        /// </summary>
        public virtual void RecievedLeaderboard( List<LeaderboardEntry> entries, int totalNumberOnServer )
        {
            if(!ResponseIgnored && OnRecievedLeaderboard != null)
            {
                OnRecievedLeaderboard( entries, totalNumberOnServer );
            }
        }

        public virtual void LeaderboardError( string userFacingReason )
        {
            if(!ResponseIgnored && OnLeaderboardError != null)
            {
                OnLeaderboardError( userFacingReason );
            }
        }
    }
}
