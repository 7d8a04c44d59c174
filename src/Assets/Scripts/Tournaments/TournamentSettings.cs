/*
 * A plain set of fields describing one tournament, which TournamentManager loads from an XML file
 * or builds as defaults, and Tournament and TournamentRound read.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Tournaments {

    [Serializable()]
    public class TournamentSettings {
        /// <summary>
        /// Fixed keeps the listed order in every round; Snake reverses it in every other round.
        /// </summary>
        public enum TurnOrderEnum { Fixed, 
                                      Snake,
                                }

        /// <summary>
        /// GenerateSame gives all teams one seed drawn per round, GenerateDifferent draws one per
        /// team per round, and UseFixed uses FixedSeed everywhere.
        /// </summary>
        public enum SeedStyleEnum { GenerateSame,
                                    GenerateDifferent,
                                    UseFixed,
                                }

        public enum PacingEventsEnum { Default,
                                       ForceNone,
                                       ForceOneMinuteLeftOnly,
                                       ForceAll
                                     }

        public bool Enabled;

        public string Name;
        public string[] Teams;

        public string[] MissionIDs;
        public string TieBreakerMissionID;

        public TurnOrderEnum TurnOrder;
        public SeedStyleEnum SeedStyle;
        public int FixedSeed;

        /// <summary>
        /// The initializer applies to every instance built through the constructor, including the
        /// defaults.
        /// </summary>
        public PacingEventsEnum PacingEvents = PacingEventsEnum.ForceOneMinuteLeftOnly;

        public TournamentSettings() {
        }

        /// <summary>
        /// Teams is shown as a count, and the fixed seed appears only under UseFixed.
        /// </summary>
        override public string ToString() {
            return string.Format( "Name: {0}\nTeams: {1}\nMissions: {2}\nTieBreaker: {3}\nTurn Order: {4}\nSeedStyle: {5} {6}\nPacingEvents: {7}"
                                              , Name
                                              , Teams != null ? Teams.Length.ToString() : "0"
                                              , string.Join( ",", MissionIDs )
                                              , TieBreakerMissionID
                                              , TurnOrder
                                              , SeedStyle, SeedStyle != SeedStyleEnum.UseFixed ? string.Empty : "(Seed: " + FixedSeed + ")"
                                              , PacingEvents 
                                              );
        }
    }

}
