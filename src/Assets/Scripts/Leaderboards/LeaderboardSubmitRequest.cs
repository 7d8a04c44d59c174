/*
 * Leaderboard request that submits one score for a mission and reports plain success or failure
 * with no payload. SubmitComplete and LeaderboardError are called once the outcome is known, and
 * each raises its event only when the response isn't ignored and a handler is subscribed.
 */
namespace Assets.Scripts.Leaderboards
{
    public class LeaderboardSubmitRequest : LeaderboardRequest
    {
        public delegate void OnSubmitCompleteEvent();
        public delegate void OnLeaderboardErrorEvent();

        public event OnSubmitCompleteEvent OnSubmitComplete;
        public event OnLeaderboardErrorEvent OnLeaderboardError;

        public int NewScore { get; protected set; }

        public LeaderboardSubmitRequest( object caller, string missionID, int newScore )
        {
            Caller = caller;
            MissionID = missionID;
            NewScore = newScore;
            ResponseIgnored = false;
        }

        public virtual void SubmitComplete()
        {
            if(!ResponseIgnored && OnSubmitComplete != null)
            {
                OnSubmitComplete();
            }
        }

        public virtual void LeaderboardError()
        {
            if(!ResponseIgnored && OnLeaderboardError != null)
            {
                OnLeaderboardError();
            }
        }
    }
}
