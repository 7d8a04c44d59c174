/*
 * Serializes leaderboard requests so that only one runs through the services at a time.
 * MakeRequest queues a request and starts it if nothing is running. The services must call
 * RequestComplete when a request finishes, which frees the slot and starts the next queued
 * request. IgnoreAllResponses lets a caller mute its running and queued requests without removing
 * them from the queue.
 */
using System.Collections.Generic;
using Assets.Scripts.Services;
using log4net;

namespace Assets.Scripts.Leaderboards
{
    public class LeaderboardMediator
    {
        protected static ILog logger = LogManager.GetLogger(typeof(LeaderboardMediator));
        protected AbstractServices services;

        protected Queue<LeaderboardRequest> requests;
        protected LeaderboardRequest currentRequest;

        public LeaderboardMediator( AbstractServices services )
        {
            this.services = services;
            this.requests = new Queue<LeaderboardRequest>();
        }

        public void MakeRequest( LeaderboardRequest request )
        {
            requests.Enqueue( request );
            TryExecuteRequest();
        }

        public void IgnoreAllResponses( object caller )
        {
            if(currentRequest != null && currentRequest.Caller == caller)
            {
                currentRequest.IgnoreResponse();
            }

            foreach(LeaderboardRequest request in requests)
            {
                if(request.Caller == caller)
                {
                    request.IgnoreResponse();
                }
            }
        }

        /// <summary>
        /// If the completed request is not the current one, the current request keeps its slot, and
        /// any queued entry for the given request is muted so that its later callbacks are dropped.
        /// </summary>
        public void RequestComplete( LeaderboardRequest request )
        {
            if(currentRequest == request)
            {
                currentRequest = null;
            }
            else
            {
                logger.Error( "Trying to complete leaderboard request, but the request is not the current request!" );

                foreach(LeaderboardRequest req in requests)
                {
                    if(req == request)
                    {
                        req.IgnoreResponse();
                    }
                }
            }

            TryExecuteRequest();
        }

        protected void TryExecuteRequest()
        {
            if(currentRequest == null && requests.Count > 0)
            {
                currentRequest = requests.Dequeue();
                // A dequeued null is skipped without being executed, and the queue then waits for
                // the next MakeRequest or RequestComplete call.
                if(currentRequest != null)
                {
                    services.ExecuteLeaderboardRequest( currentRequest );
                }
            }
        }
    }
}
