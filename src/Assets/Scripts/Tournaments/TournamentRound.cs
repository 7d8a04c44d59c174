/*
 * Runs one round: every team plays the same mission once, in the order of a queue supplied by
 * Tournament. The constructor draws each team's seed according to the seed style and fills Results
 * with null for every team. Start sets the queue and takes the first team, and each NextTurn takes
 * the next one. The call that finds the queue empty marks the round Complete. Scores and
 * scoreboard text are derived from each team's GameRecord through TournamentUtil.
 */
using System.Collections.Generic;
using UnityEngine;
using log4net;

using Assets.Scripts.Records;

namespace Assets.Scripts.Tournaments {

    public class TournamentRound {
        public enum TournamentRoundStateEnum { NotStarted, InProgress, Complete }

        protected static ILog logger = LogManager.GetLogger(typeof(TournamentRound));

        public string MissionID {
            get;
            protected set;
        }
        /// <summary>
        /// TournamentTeam has no equality override, so keys match by reference and lookups must use
        /// the same instances as tournament.Teams.
        /// </summary>
        public Dictionary<TournamentTeam, int> Seeds { 
            get;
            protected set;
        }
        public Dictionary<TournamentTeam, GameRecord> Results { 
            get; 
            protected set; 
        }
        public TournamentRoundStateEnum State {
            get;
            protected set;
        }
        public TournamentTeam CurrentTeam {
            get;
            protected set;
        }

        /// <summary>
        /// Consumed by Dequeue; Tournament builds a fresh queue for each round, so its Teams list
        /// is untouched.
        /// </summary>
        protected Queue<TournamentTeam> turnOrder;

        public TournamentRound(string missionID, Tournament tournament) {
            MissionID = missionID;

            Seeds = new Dictionary<TournamentTeam, int>();
            // Drawn once per round even when unused; with GenerateSame every team gets this value.
            // Unity's integer Random.Range excludes its max.
            int seed = Random.Range( int.MinValue, int.MaxValue );

            foreach( TournamentTeam team in tournament.Teams ) {
                switch( tournament.Settings.SeedStyle ) {
                    case TournamentSettings.SeedStyleEnum.GenerateDifferent: {
                        int teamSeed = Random.Range( int.MinValue, int.MaxValue );

                        Seeds.Add( team, teamSeed );
                    }
                    break;

                    case TournamentSettings.SeedStyleEnum.GenerateSame: {
                        Seeds.Add( team, seed );
                    }
                    break;

                    case TournamentSettings.SeedStyleEnum.UseFixed: {
                        Seeds.Add( team, tournament.Settings.FixedSeed );
                    }
                    break;
                }
            }

            // Every team gets a key up front; a null value means the team has not played, which
            // scores 0 and shows "-".
            Results = new Dictionary<TournamentTeam, GameRecord>();
            foreach( TournamentTeam team in tournament.Teams ) {
                Results.Add( team, null );
            }

            State = TournamentRoundStateEnum.NotStarted;
        }

        /// <summary>
        /// CurrentTeam is cleared before NextTurn so that an empty queue completes the round at
        /// once with no current team.
        /// </summary>
        public void Start(Queue<TournamentTeam> order) {
            if( State != TournamentRoundStateEnum.NotStarted ) {
                logger.ErrorFormat( "Start() called, but state is {0}!", State );
            }

            turnOrder = order;

            State = TournamentRoundStateEnum.InProgress;

            CurrentTeam = null;
            NextTurn();
        }

        /// <summary>
        /// The state check only logs; with an empty or null queue the round is finished regardless.
        /// </summary>
        public void NextTurn() {
            if( State != TournamentRoundStateEnum.InProgress ) {
                logger.ErrorFormat( "NextTurn() called, but state is {0}!", State );
            }

            if( turnOrder != null && turnOrder.Count > 0 ) {
                CurrentTeam = turnOrder.Dequeue();
            }
            else {
                FinishRound();
            }
        }

        /// <summary>
        /// Returns the seed of the team whose turn it is, falling back to 0 when that team has
        /// none.
        /// </summary>
        public int GetSeed() {
            if( Seeds.ContainsKey( CurrentTeam ) ) {
                return Seeds[CurrentTeam];
            }
            else {
                logger.ErrorFormat( "No seed found for Team \"{0}\". Using default seed of 0.", CurrentTeam );
                return 0;
            }
        }

        public void RecordGameResult(GameRecord record) {
            if( State != TournamentRoundStateEnum.InProgress ) {
                logger.ErrorFormat( "RecordGameResult() called, but state is {0}! Ignoring result.", State );
                return;
            }

            // Overwrites any earlier record for this turn, so the last result recorded wins.
            Results[CurrentTeam] = record;
        }

        /// <summary>
        /// The round completes even when some teams lack a record; those are only logged, and they
        /// keep scoring 0.
        /// </summary>
        protected void FinishRound() {
            if( State != TournamentRoundStateEnum.InProgress ) {
                logger.ErrorFormat( "FinishRound() called, but state is {0}!", State );
            }
            CurrentTeam = null;
            State = TournamentRoundStateEnum.Complete;

            foreach( KeyValuePair<TournamentTeam, GameRecord> pairs in Results ) {
                if( pairs.Value == null ) {
                    logger.ErrorFormat( "FinishRound called but no GameRecord found for Team \"{0}\"", pairs.Key.Name );
                }
            }
        }

        /// <summary>
        /// A team unknown to this round scores 0, the same as one that has not played.
        /// </summary>
        public int GetScore(TournamentTeam team) {
            if( Results.ContainsKey( team ) ) {
                GameRecord record = Results[team];
                return TournamentUtil.GetScore( record );
            }
            else {
                return 0;
            }
        }

        public string GetScoreboardString(TournamentTeam team) {
            if( Results.ContainsKey( team ) ) {
                GameRecord record = Results[team];
                return TournamentUtil.GetScoreboardStringFromRecord( record );
            }
            else {
                return "-";
            }
        }

        override public string ToString() {
            string s = string.Format("TournamentRound: MissionID: [{0}] State: [{1}]\n", MissionID, State); 

            foreach( KeyValuePair<TournamentTeam, GameRecord> pairs in Results ) {
                // Seeds and Results were both filled from the same team list, so this lookup finds
                // every key; the time is truncated to whole seconds.
                s += string.Format( "Team \"{0}\" (Seed: {1}): ", pairs.Key.Name, Seeds[pairs.Key] );
                if( pairs.Value == null ) {
                    s += "Not Yet Played";
                }
                else if( pairs.Value.Result == GameResultEnum.Defused ) {
                    s += string.Format( "Defused: {0}s", (int)pairs.Value.TimeRemaining );
                }
                else {
                    s += "Exploded";
                }

                s += "\n";
            }

            return s;
        }

    }

}
