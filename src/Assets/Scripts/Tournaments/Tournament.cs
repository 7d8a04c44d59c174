/*
 * Runs a tournament of several rounds in which each team plays the round's mission once, in a turn
 * order built for that round. The constructor builds teams and rounds from the settings. Start
 * moves to round 0, and each StartNextTurn call advances the current round's queue until that
 * round completes, which triggers NextRound. NextRound always ends in UpdateState, which derives
 * the tournament state from the round states. When every round is done but the top total is
 * shared, UpdateState appends a tie-breaker round and starts it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using log4net;

using Assets.Scripts.Records;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;

namespace Assets.Scripts.Tournaments {

    public class Tournament {
        public enum TournamentStateEnum { NotStarted, InProgress, Complete }

        protected static ILog logger = LogManager.GetLogger(typeof(Tournament));

        /// <summary>
        /// Caps on what the settings can ask for; extra entries are ignored, so with 7 team names
        /// only the first 5 become teams, and with 6 mission IDs only the first 4 become rounds.
        /// </summary>
        private static int MAX_NUM_TEAMS = 5;
        private static int MAX_NUM_ROUNDS = 4;

        public string Name {
            get { return Settings.Name; }
        }
        public List<TournamentTeam> Teams {
            get;
            protected set;
        }
        public List<TournamentRound> Rounds {
            get;
            protected set;
        }
        public TournamentSettings Settings {
            get;
            protected set;
        }
        public TournamentStateEnum State {
            get;
            protected set;
        }
        public int CurrentRoundIndex {
            get; //'round' counts from 0
            protected set;
        }
        public int CurrentRoundDisplayNum {
            get { return CurrentRoundIndex + 1; }
        }
        /// <summary>
        /// Set when the first tie-breaker round is appended and never cleared afterwards.
        /// </summary>
        public bool IsTieBreaker {
            get;
            protected set;
        }

        /// <summary>
        /// Counts rounds finished through StartNextTurn; GenerateTeamOrder uses its parity to pick
        /// the snake direction.
        /// </summary>
        protected int totalRoundsPlayed;
        /// <summary>
        /// Returns null when the index is outside the list, as happens once NextRound steps past
        /// the last round.
        /// </summary>
        public TournamentRound CurrentRound {
            get {
                if( Rounds != null && CurrentRoundIndex >= 0 & CurrentRoundIndex < Rounds.Count ) {
                    return Rounds[CurrentRoundIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Settings is the same object that was passed in, so the null-team fallback writes into
        /// the caller's settings. Null MissionIDs give zero rounds.
        /// </summary>
        public Tournament(TournamentSettings settings) {
            Settings = settings;
            if( Settings.Teams == null ) {
                Settings.Teams = new string[]{"Team A"};
            }
            int numTeams = Mathf.Min( settings.Teams.Length, MAX_NUM_TEAMS );

            Teams = new List<TournamentTeam>( numTeams );
            for( int i = 0; i < numTeams; i++ ) {
                Teams.Add( new TournamentTeam {
                    Name = Settings.Teams[i]
                } );
            }

            int numMissions = settings.MissionIDs != null ? settings.MissionIDs.Length : 0;
            int numRounds = Mathf.Min( numMissions, MAX_NUM_ROUNDS );
            Rounds = new List<TournamentRound>( numRounds );
            if( Settings.MissionIDs != null ) {
                for( int i = 0; i < numRounds; i++ ) {
                    Rounds.Add( new TournamentRound( Settings.MissionIDs[i], this ) );
                }
            }


            State = TournamentStateEnum.NotStarted;
        }

        /// <summary>
        /// An index of -1 makes NextRound's increment land on round 0. A state other than
        /// NotStarted is only logged, and the restart still goes ahead.
        /// </summary>
        public void Start() {
            if( State != TournamentStateEnum.NotStarted ) {
                logger.ErrorFormat( "Tournament state is {0}! Restarting...", State );
            }

            CurrentRoundIndex = -1;
            NextRound();
        }

        /// <summary>
        /// Each round gets its own freshly built turn queue. Once the index passes the last round,
        /// no round is started and UpdateState decides between completion and a tie-breaker.
        /// </summary>
        protected void NextRound() {
            CurrentRoundIndex += 1;
            if( CurrentRoundIndex < Rounds.Count ) {
                Rounds[CurrentRoundIndex].Start( GenerateTeamOrder() );
            }

            UpdateState();
        }

        /// <summary>
        /// Snake reverses the team list whenever an odd number of rounds has been played. With
        /// teams A,B,C, round 0 plays A,B,C, round 1 plays C,B,A and round 2 plays A,B,C again.
        /// Every other case falls through to the listed order.
        /// </summary>
        protected Queue<TournamentTeam> GenerateTeamOrder() {
            switch( Settings.TurnOrder ) {
                case TournamentSettings.TurnOrderEnum.Snake: {
                    if( totalRoundsPlayed % 2 == 1 ) {
                        List<TournamentTeam> teams = new List<TournamentTeam>( Teams );
                        teams.Reverse();

                        return new Queue<TournamentTeam>( teams );
                    }
                }
                break;
            }
            return new Queue<TournamentTeam>( Teams ); //default
        }

        /// <summary>
        /// A result is accepted only while InProgress, and it goes to whichever team holds the
        /// current turn in the current round.
        /// </summary>
        public void RecordGameResult(GameRecord record) {
            if( State != TournamentStateEnum.InProgress ) {
                logger.ErrorFormat( "Tournament state is {0}! Unable to accept GameRecord.", State );
                return;
            }

            Rounds[CurrentRoundIndex].RecordGameResult( record );
        }

        /// <summary>
        /// Call once after each team's game. With 2 teams, the round's Start dequeues A, the first
        /// call dequeues B, and the second finds the queue empty and completes the round. The
        /// counter is bumped before NextRound so that the next round's order sees the new parity.
        /// </summary>
        public void StartNextTurn() {
            Rounds[CurrentRoundIndex].NextTurn();
            if( Rounds[CurrentRoundIndex].State == TournamentRound.TournamentRoundStateEnum.Complete ) {
                totalRoundsPlayed++;
                NextRound();
            }

        }

        /// <summary>
        /// The state is recomputed from scratch after every round change rather than tracked step
        /// by step.
        /// </summary>
        protected void UpdateState() {
            int numPending = Rounds.Count( round => round.State == TournamentRound.TournamentRoundStateEnum.NotStarted );
            int numInProgress = Rounds.Count( round => round.State == TournamentRound.TournamentRoundStateEnum.InProgress );
            int numComplete = Rounds.Count( round => round.State == TournamentRound.TournamentRoundStateEnum.Complete );

            //Completed
            if( numComplete == Rounds.Count ) {
                // Holds all teams that share the highest total; null only when there are no teams.
                List<TournamentTeam> winningTeams = GetWinningTeams();
                //if tie, go to tiebreaker  next up...
                if( winningTeams == null || winningTeams.Count > 1 ) {
                    Rounds.Add( new TournamentRound( Settings.TieBreakerMissionID, this ) );
                    // Reset before the tie-breaker round begins; NextRound re-enters UpdateState,
                    // which sets InProgress for the new round.
                    State = TournamentStateEnum.NotStarted;
                    IsTieBreaker = true;

                    // Count-2 makes NextRound's increment land on the appended round. If that
                    // round also ends tied, this branch runs again and appends another
                    // tie-breaker.
                    CurrentRoundIndex = Rounds.Count - 2;
                    NextRound();
                }
                else {
                    State = TournamentStateEnum.Complete;
                }
            }
            else if( numPending == Rounds.Count ) {
                State = TournamentStateEnum.NotStarted;
            }
            else {
                // Any mix of round states, such as some complete and one pending, counts as
                // InProgress.
                State = TournamentStateEnum.InProgress;
            }
        }

        public int NumRoundsComplete() {

            if( Rounds != null ) {
                return Rounds.Count( round => round.State == TournamentRound.TournamentRoundStateEnum.Complete );
            }

            return 0;
        }

        /// <summary>
        /// The total includes every round, tie-breakers too. Unplayed rounds add 0, so round scores
        /// 83, 0 and 12 give 95.
        /// </summary>
        public int GetScore(TournamentTeam team) {
            if( Rounds.Count > 0 ) {
                return Rounds.Sum( round => round.GetScore( team ) );
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Groups teams by total and keeps the highest group. With A=95, B=95 and C=40, the result
        /// is [A, B], which UpdateState treats as a tie.
        /// </summary>
        public List<TournamentTeam> GetWinningTeams() {
            if( Teams.Count > 0 ) {
                return Teams.GroupBy( team => GetScore( team ) )
                            .OrderByDescending( g => g.Key )
                            .First().ToList();

            }
            else {
                return null;
            }
        }

        override public string ToString() {
            string s = string.Format("Tournament: \"{0}\" State: [{1}]\n", Name, State);
            s += string.Format( "Settings: {0}\n", Settings );

            s += string.Format( "{0}/{1} rounds complete.\n", NumRoundsComplete(), Rounds.Count );

            // CurrentTeam is read only while InProgress, when the current round has a dequeued
            // team.
            if( State == TournamentStateEnum.InProgress ) {
                s += string.Format( "CurrentRound: {0} CurrentTeam: {1}\n"
                                , CurrentRoundIndex
                                , Rounds[CurrentRoundIndex].CurrentTeam.Name
                                );
            }

            for( int i = 0; i < Teams.Count; i++ ) {
                s += string.Format( "Team {0}: \"{1}\" Score: [{2}]\n"
                                , i
                                , Teams[i].Name
                                , GetScore( Teams[i] )
                                );
            }

            for( int i = 0; i < Rounds.Count; i++ ) {
                s += string.Format( "Round {0}: {1}", i, Rounds[i] );
            }

            return s;
        }

    }

}
