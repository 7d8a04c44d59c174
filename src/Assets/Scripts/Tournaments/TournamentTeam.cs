/*
 * Team identity; rounds key their dictionaries by this object's reference.
 */
namespace Assets.Scripts.Tournaments {
    public class TournamentTeam {
        public string Name;

        public TournamentTeam() {
        }
    }

}
