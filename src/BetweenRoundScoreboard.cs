/*
 * Fills the between-round scoreboard each time it is enabled. During a tournament it shows the
 * score table for the current tournament; otherwise it shows a single score line for the current
 * game record.
 */
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BetweenRoundScoreboard : MonoBehaviour
{
    public Canvas Canvas;
    public ScoreTable ScoreTable;
    public Text SingleScoreText;

    /// <summary>
    /// OnEnable runs only when the object becomes active, so the contents refresh each time the
    /// board is shown, not every frame.
    /// </summary>
    public void OnEnable()
    {
        if (TournamentManager.Instance.IsRunningTournament())
        {
            // Tournament
            ScoreTable.gameObject.SetActive(true);
            SingleScoreText.gameObject.SetActive(false);

            ScoreTable.UpdateTable(TournamentManager.Instance.CurrentTournament);
        }
        else
        {
            ScoreTable.gameObject.SetActive(false);
            // Single round
            GameRecord record = RecordManager.Instance.GetCurrentRecord();

            if (record != null)
            {
                ScoreTable.gameObject.SetActive(false);
                SingleScoreText.gameObject.SetActive(true);

                // Only a defused bomb earns points from its remaining time; any other result shows
                // 0.
                if (record.Result == GameResultEnum.Defused)
                {
                    SingleScoreText.text = string.Format("Score: {0}", TournamentUtil.GetScore(record.TimeRemaining));
                }
                else
                {
                    SingleScoreText.text = string.Format("Score: {0}", 0);
                }
            }
            else
            {
                SingleScoreText.gameObject.SetActive(false);
            }
        }
    }
}
