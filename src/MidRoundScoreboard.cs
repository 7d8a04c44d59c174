/*
 * Shows the current tournament round, the team and a live score during a bomb round. OnEnable
 * fills the round and team labels. LateUpdate then shows the canvas and writes the score from the
 * bomb timer's remaining time each frame, or hides the canvas when no active bomb timer is found.
 */
using Assets.Scripts.Tournaments;
using UnityEngine;
using UnityEngine.UI;

public class MidRoundScoreboard : MonoBehaviour
{
    public Canvas Canvas;
    public Text RoundText;
    public Text TeamText;
    public Text ScoreText;

    public void OnEnable()
    {
        if (TournamentManager.Instance.IsRunningTournament())
        {
            Tournament t = TournamentManager.Instance.CurrentTournament;

            if (t != null)
            {
                RoundText.text = GetRoundString(t);
                TeamText.text = t.CurrentRound.CurrentTeam.Name;
                ScoreText.text = string.Empty;
            }
        }
    }

    protected string GetRoundString(Tournament tournament)
    {
        // A tie-breaker takes precedence over numbering. Otherwise, with three rounds, indices 0
        // and 1 read "Round" plus the display number and index 2 reads "Final Round".
        if (tournament.IsTieBreaker)
        {
            return "Tie-breaker Round";
        }
        else if (tournament.CurrentRoundIndex < tournament.Rounds.Count - 1)
        {
            return string.Format("Round {0}", tournament.CurrentRoundDisplayNum);
        }
        else
        {
            return "Final Round";
        }
    }

    private void LateUpdate()
    {
        // Each link in the chain is checked before use, so any missing link hides the canvas
        // instead of throwing.
        if (SceneManager.Instance != null &&
                SceneManager.Instance.GameplayState != null &&
                SceneManager.Instance.GameplayState.Bomb != null &&
                SceneManager.Instance.GameplayState.Bomb.GetTimer() != null &&
                SceneManager.Instance.GameplayState.Bomb.GetTimer().text != null && SceneManager.Instance.GameplayState.Bomb.GetTimer().text.text != null &&
                SceneManager.Instance.GameplayState.Bomb.gameObject != null && SceneManager.Instance.GameplayState.Bomb.gameObject.activeInHierarchy)
        {
            Canvas.gameObject.SetActive(true);
            ScoreText.text = TournamentUtil.GetScore(SceneManager.Instance.GameplayState.Bomb.GetTimer().TimeRemaining).ToString();
        }
        else
        {
            Canvas.gameObject.SetActive(false);
        }
    }
}
