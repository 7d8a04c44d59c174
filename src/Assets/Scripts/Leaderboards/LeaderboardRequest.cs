/*
 * Base for leaderboard requests: it records the caller and the mission, plus a flag that
 * IgnoreResponse sets so that subclasses stop raising their result events.
 */
using log4net;

namespace Assets.Scripts.Leaderboards
{
    public class LeaderboardRequest
    {
        protected static ILog logger = LogManager.GetLogger(typeof(LeaderboardRequest));

        public object Caller { get; protected set; }
        public string MissionID { get; protected set; }
        public bool ResponseIgnored { get; protected set; }

        public virtual void IgnoreResponse()
        {
            logger.InfoFormat("Ignoring response for leaderboard request with missionID {0}", MissionID );
            ResponseIgnored = true;
        }
    }
}
