/*
 * Holds the game's single tournament session. Initialize loads settings through a callback and
 * checks them, and when they are enabled it builds and starts a Tournament. The settings come from
 * the first of two load attempts that succeeds, or else from built-in defaults, and invalid
 * settings are replaced by the defaults as well. Game results are forwarded to the current
 * tournament, and ToString dumps its full state.
 */
using UnityEngine;
using log4net;
using Assets.Scripts.Records;
using Assets.Scripts.Platform;

namespace Assets.Scripts.Tournaments {
   public class TournamentManager {

        protected static TournamentManager instance;

        protected static ILog logger = LogManager.GetLogger(typeof(TournamentManager));

        protected static readonly string TOURNAMENT_SETTINGS_PATH = "tournamentSettings.xml";

        /// <summary>
        /// Created lazily on first access; the constructor is protected, so this property is the
        /// only way to get an instance.
        /// </summary>
        public static TournamentManager Instance {
           get {
                if( instance == null ) {
                    instance = new TournamentManager();
                }

                return instance;
            }
        }

        public bool Initialized {
            get;
            protected set;
        }

        /// <summary>
        /// Set only when Initialize starts an enabled tournament. IsRunningTournament needs both
        /// this flag and a current tournament.
        /// </summary>
        public bool IsActive {
            get;
            protected set;
        }

        /// <summary>
        /// The public setter replaces the tournament without calling Start. StartTournament is the
        /// path that also starts it and shows the scoreboard.
        /// </summary>
        public Tournament CurrentTournament { 
            get;
            set;
        }

        protected TournamentSettings settings;

        protected TournamentManager() {
        }

        /// <summary>
        /// Initialized becomes true only inside the load callback, so it guards only calls made
        /// after loading has finished. The null check covers a load that reported success but
        /// produced no object.
        /// </summary>
        public void Initialize() {
            if( !Initialized ) {
                LoadTournamentSettings( () => {
                    Initialized = true;
                    if( settings == null ) {
                        logger.InfoFormat( "No tournament settings loaded." );
                    }
                    else {
                        if( !AreSettingsValid( settings ) ) {
                            logger.InfoFormat( "Invalid tournament settings. Using default values..." );
                            // CreateDefaultSettings leaves Enabled at its default of false, so
                            // with invalid settings, or when both loads fail, the settings are
                            // logged but no tournament starts.
                            settings = CreateDefaultSettings();
                        }
                        logger.InfoFormat( "Tournament settings: {0}", settings.ToString() );
                        if( settings.Enabled ) {
                            Tournament t = new Tournament( settings );
                            IsActive = true;

                            StartTournament( t );
                        }
                    }
                } );
            }
        }

        /// <summary>
        /// Makes a first LoadFile request with the flag true and, on failure, a second with false.
        /// If that fails too, it falls back to the defaults. In every branch, settings is assigned
        /// before onComplete runs.
        /// </summary>
        protected void LoadTournamentSettings(System.Action onComplete) {
            AbstractFileUtility.Instance.LoadFile<TournamentSettings>( TOURNAMENT_SETTINGS_PATH, true, delegate(TournamentSettings userPathSettings, bool loadedSettingsFromUserPath) {
                if( loadedSettingsFromUserPath ) {
                    settings = userPathSettings;
                    if( onComplete != null ) {
                        onComplete();
                    }
                }
                else {
                    logger.InfoFormat( "Failed to load tournament settings from user path, looking for {0} next to executable.", TOURNAMENT_SETTINGS_PATH );
                    AbstractFileUtility.Instance.LoadFile<TournamentSettings>( TOURNAMENT_SETTINGS_PATH, false, (TournamentSettings executablePathSettings, bool loadedSettingsFromExecutablePath) => {
                        if( loadedSettingsFromExecutablePath ) {
                            settings = executablePathSettings;
                            if( onComplete != null ) {
                                onComplete();
                            }
                        }
                        else {
                            logger.Info( "Failed to load tournament settings from executable path. Creating default tournament settings." );
                            settings = CreateDefaultSettings();
                            if( onComplete != null ) {
                                onComplete();
                            }
                        }
                    } );
                }
            } );
        }

        /// <summary>
        /// FixedSeed is set here but unused while SeedStyle is GenerateSame, since every team
        /// shares a seed drawn per round instead.
        /// </summary>
        private TournamentSettings CreateDefaultSettings() {
            TournamentSettings settings = new TournamentSettings();
            settings.Name = "Test Tournament";
            settings.Teams = new string[]{"Team A", "Team B"};
            settings.MissionIDs = new string[]{ "firsttime", "somethingoldsomethingnew", "onestepup" };
            settings.TieBreakerMissionID = "firsttime";
            settings.SeedStyle = TournamentSettings.SeedStyleEnum.GenerateSame;
            settings.TurnOrder = TournamentSettings.TurnOrderEnum.Snake;
            settings.FixedSeed = 0;

            return settings;
        }

        /// <summary>
        /// Valid only with a non-empty name, at least one team, at least one mission, a non-empty
        /// tie-breaker ID, and no null or empty team name or mission ID; one empty entry rejects
        /// the whole set.
        /// </summary>
        private bool AreSettingsValid(TournamentSettings settings) {
            bool isValid = false;

            if( settings != null ) {
                if( !string.IsNullOrEmpty( settings.Name ) ) {
                    if( settings.Teams != null && settings.Teams.Length > 0 ) {
                        if( settings.MissionIDs != null && settings.MissionIDs.Length > 0 ) {
                            if( !string.IsNullOrEmpty( settings.TieBreakerMissionID ) ) {
                                bool validTeamNames = true;
                                foreach( string teamName in settings.Teams ) {
                                    if( string.IsNullOrEmpty( teamName ) ) {
                                        validTeamNames = false;
                                        break;
                                    }
                                }

                                bool validIDs = true;
                                foreach( string missionID in settings.MissionIDs ) {
                                    if( string.IsNullOrEmpty( missionID ) ) {
                                        validIDs = false;
                                        break;
                                    }
                                }
                                validIDs |= string.IsNullOrEmpty( settings.TieBreakerMissionID );

                                if( validTeamNames ) {
                                    if( validIDs ) {
                                        isValid = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isValid;
        }

        public bool IsRunningTournament() {
           return IsActive && CurrentTournament != null;
       }
  
       /// <summary>
       /// A tournament already present is abandoned after an error log, not finished. The
       /// scoreboard is enabled after Start, so the first round is already in progress when it
       /// appears.
       /// </summary>
       public void StartTournament(Tournament tournament) {
           if( CurrentTournament != null ) {
               logger.ErrorFormat( "CurrentTournament (\"{0}\")is still in progress! Abandoning!", CurrentTournament.Name );
           }

           CurrentTournament = tournament;
           CurrentTournament.Start();

           SecondScreenManager.Instance.MirroredDisplayOverlay.EnableScoreboard();
       }

       /// <summary>
       /// Results that arrive while no tournament exists are dropped silently.
       /// </summary>
       public void RecordGameResult(GameRecord record) {
          if( CurrentTournament != null ) {
              CurrentTournament.RecordGameResult( record );
          }
       }

       override public string ToString() {
           string s = string.Format( "TournamentManager: CurrentTournament [{0}]"
                                     , CurrentTournament != null ? CurrentTournament.Name : "None" );

           if( CurrentTournament != null ) {
               s += "\n" + CurrentTournament.ToString();
           }
           return s;
       }

   }

}
