/*
 * Refreshes the tournament board from the TournamentManager singleton: it sets the title, rebuilds
 * the score table and picks the caption for the tournament state. While a round is in progress, it
 * shows the team whose turn it is, looks up that round's mission for the detail page and shows the
 * start button. It does nothing unless a tournament is active.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using Assets.Scripts.Records;
using Assets.Scripts.Missions;
using Assets.Scripts.Tournaments;

public class TournamentWhiteboard : MonoBehaviour {
   public TextMeshPro TitleText;
    public TextMeshPro NextRoundText;
    public GameObject StartButton;
    public ScoreTable ScoreboardTable;
    public TournamentDetailPage TournamentDetailPage;

    public void UpdateState() {
        if( TournamentManager.Instance.IsActive && TournamentManager.Instance.CurrentTournament != null ) {
            Tournament tournament = TournamentManager.Instance.CurrentTournament;

            TitleText.text = tournament.Name;
            ScoreboardTable.UpdateTable( tournament );
            
            switch( tournament.State ) {
                case Tournament.TournamentStateEnum.NotStarted: {
                    NextRoundText.text = "Tournament not yet started";
                    TournamentDetailPage.gameObject.SetActive( false );
                    StartButton.SetActive( false );
                }
                break;

                case Tournament.TournamentStateEnum.InProgress: {
                    // CurrentTeam is set while the state is InProgress, because the round's Start
                    // already dequeued a team.
                    string nextText = string.Format( "Next up:\n{0}", tournament.Rounds[tournament.CurrentRoundIndex].CurrentTeam.Name );
                    NextRoundText.text = nextText;

                    string missionID = TournamentManager.Instance.CurrentTournament.Rounds[TournamentManager.Instance.CurrentTournament.CurrentRoundIndex].MissionID;
                    Mission mission = MissionManager.Instance.GetMission( missionID );

                    TournamentDetailPage.gameObject.SetActive( true );
                    StartButton.SetActive( true );
                    TournamentDetailPage.SetMission( mission );

                }
                break;

                case Tournament.TournamentStateEnum.Complete: {
                    // Complete is set only when the top total belongs to exactly one team, since a
                    // tie appends another round, so winners holds a single team here.
                    List<TournamentTeam> winners = tournament.GetWinningTeams();
                    if( winners != null ) {
                        NextRoundText.text = string.Format( "Team {0} wins!", winners[0].Name );
                    }
                    else {
                        NextRoundText.text = "No teams found.";
                    }

                    TournamentDetailPage.gameObject.SetActive( false );
                    StartButton.SetActive( false );
                }
                break;
            }

        }
    }

    /// <summary>
    /// Right-aligns the added text in a 10-character field, so "A" plus "12" gives "A", eight
    /// spaces, then "12".
    /// </summary>
    protected string AddColumn(string source, string toAdd) {
        return string.Format( "{0}{1,10}", source, toAdd );
    }

}
