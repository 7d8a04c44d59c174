/*
 * Picks which scoreboard the mirror overlay shows, based on the scene state each frame: the
 * mid-round board during gameplay, the between-round board in setup and post-game, and neither in
 * other states.
 */
using UnityEngine;

public class MirrorOverlayScoreboard : MonoBehaviour
{
    public MidRoundScoreboard MidRoundScoreboard;
    public BetweenRoundScoreboard BetweenRoundScoreboard;

    void Awake()
    {
        // Both boards start hidden, so nothing shows before the first LateUpdate.
        HideAll();
    }

    private void LateUpdate()
    {
        if (SceneManager.Instance != null)
        {
            switch (SceneManager.Instance.CurrentState)
            {
                case SceneManager.State.Gameplay:
                    ShowMidRound();
                    break;
                case SceneManager.State.Setup:
                case SceneManager.State.PostGame:
                    ShowBetweenRound();
                    break;
                // Transitioning changes nothing, so whichever board was showing stays up through
                // the transition; a null SceneManager also leaves both boards as they are.
                case SceneManager.State.Transitioning:
                    break;
                default:
                    HideAll();
                    break;
            }
        }
    }

    protected void ShowMidRound()
    {
        MidRoundScoreboard.gameObject.SetActive(true);
        BetweenRoundScoreboard.gameObject.SetActive(false);
    }

    protected void ShowBetweenRound()
    {
        MidRoundScoreboard.gameObject.SetActive(false);
        BetweenRoundScoreboard.gameObject.SetActive(true);
    }

    protected void HideAll()
    {
        MidRoundScoreboard.gameObject.SetActive(false);
        BetweenRoundScoreboard.gameObject.SetActive(false);
    }
}
