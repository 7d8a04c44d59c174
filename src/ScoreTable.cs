/*
 * Builds a scoreboard grid from prefab rows under this object: a header sized to the round count
 * and one row per team. UpdateTable destroys and rebuilds every row on each call, so appended
 * tie-breaker rounds gain a column. It then fills row i from Teams[i] with per-round text and the
 * team total.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using Assets.Scripts.UI;
using Assets.Scripts.Missions;
using Assets.Scripts.Tournaments;

public class ScoreTable : MonoBehaviour {
    public ScoreTableRow RowPrefab;

    protected bool isSetup;
    protected ScoreTableRow headerRow;
    protected List<ScoreTableRow> rows;

    /// <summary>
    /// Parents the new row to this object and resets its local pose so that it sits at the table
    /// origin.
    /// </summary>
    public ScoreTableRow CreateRow() {
        ScoreTableRow row = GameObject.Instantiate(RowPrefab, Vector3.zero, Quaternion.identity, transform) as ScoreTableRow;
        row.transform.localPosition = Vector3.zero;
        row.transform.localRotation = Quaternion.identity;

        return row;
    }

    /// <summary>
    /// The row count follows Teams and the column count follows Rounds at the moment of the call.
    /// </summary>
    public void Setup(Tournament tournament) {
        if( headerRow != null ) {
            GameObject.Destroy( headerRow.gameObject );
        }

        if( rows != null ) {
            foreach( ScoreTableRow row in rows ) {
                GameObject.Destroy( row.gameObject );
            }
        }

        int numRounds = tournament.Rounds.Count;

        headerRow = CreateRow();
        headerRow.ConfigureAsHeader( numRounds );

        rows = new List<ScoreTableRow>();
        for( int i = 0; i < tournament.Teams.Count; i++ ) {
            ScoreTableRow row = CreateRow();
            row.Configure( numRounds );

            rows.Add( row );
        }

        isSetup = true;
    }

    public void UpdateTable(Tournament tournament) {
        Setup( tournament );
        // Row i lines up with Teams[i] because Setup created exactly one row per team, in list
        // order.
        for( int i = 0; i < rows.Count; i++ ) {
            TournamentTeam team = tournament.Teams[i];

            string teamName = team.Name;

            List<string> rounds = new List<string>();
            for( int j = 0; j < tournament.Rounds.Count; j++ ) {
                rounds.Add( tournament.Rounds[j].GetScoreboardString( team ) );
            }
            int score = tournament.GetScore( team );

            rows[i].SetData( teamName, rounds, score.ToString() );
        }
    }

}
