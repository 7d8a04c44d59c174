/*
 * Turns a game record into round points and scoreboard text: a defusal scores its remaining
 * seconds, with a minimum of 1, and anything else scores 0.
 */
using Assets.Scripts.Records;
using UnityEngine;

namespace Assets.Scripts.Tournaments {

    public class TournamentUtil {
        public TournamentUtil() {
        }

        public static int GetScore(GameRecord record) {
            if( record != null && record.Result == GameResultEnum.Defused ) {
                return GetScore( record.TimeRemaining );
            }
            else {
                return 0;
            }
        }

        /// <summary>
        /// Floors and then clamps to at least 1, so 83.9 gives 83 and 0.4 gives 1, and any defusal
        /// outscores an explosion.
        /// </summary>
        public static int GetScore(float timeRemaining) {
            return Mathf.Max( 1, Mathf.FloorToInt( timeRemaining ) );
        }

        /// <summary>
        /// Shows "-" for a missing record, "X" for any result other than Defused, and the score
        /// otherwise.
        /// </summary>
        public static string GetScoreboardStringFromRecord(GameRecord record) {
            if( record == null ) {
                return "-";
            }
            else if( record.Result == GameResultEnum.Defused ) {
                return GetScore( record ).ToString();
            }
            else {
                return "X";
            }

        }

    }

}
