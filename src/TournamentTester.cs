/*
 * Test harness for tournaments, driven from the component's context menu. Awake starts the
 * TournamentManager initialisation and finds the scene's TournamentWhiteboard. The menu commands
 * create a tournament from TournamentSettings, start it, and fake turns that end defused or
 * exploded. Each command refreshes the whiteboard afterwards. OnGUI prints the manager's string
 * form every GUI pass.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Records;

public class TournamentTester : MonoBehaviour 
{
    public TournamentSettings TournamentSettings;

    protected TournamentWhiteboard whiteboard;

    public void Awake()
    {
        // StartCoroutine runs Initialize up to its first yield at once, so the manager's
        // Initialize call happens before the whiteboard lookup.
        StartCoroutine(Initialize());
        whiteboard = FindObjectOfType<TournamentWhiteboard>();
    }

    protected IEnumerator Initialize()
    {
        TournamentManager.Instance.Initialize();
        // Polls once per frame until the manager reports that it is initialised.
        while (!TournamentManager.Instance.Initialized)
        {
            yield return 0;
        }
    }

    [ContextMenu("Set Tournament")]
    public void SetTournament()
    {
        // Replaces any current tournament with a new one built from the assigned settings.
        TournamentManager.Instance.CurrentTournament = new Tournament(TournamentSettings);
        whiteboard.UpdateState();
    }

    [ContextMenu("Start Tournament")]
    public void StartTournament()
    {
        if (TournamentManager.Instance.CurrentTournament != null)
        {
            TournamentManager.Instance.CurrentTournament.Start();
            whiteboard.UpdateState();
        }
    }

    [ContextMenu("Fake Turn (Defused)")]
    public void FakeTurnDefuse()
    {
        FakeTurn(GameResultEnum.Defused);
    }

    [ContextMenu("Fake Turn (Explode)")]
    public void FakeTurnExplode()
    {
        FakeTurn(GameResultEnum.ExplodedDueToStrikes);
    }

    protected void FakeTurn(GameResultEnum result)
    {
        TournamentManager man = TournamentManager.Instance;

        // The fake record has a fixed mission id and a random elapsed time.
        GameRecord record = new GameRecord();
        record.Result = result;
        record.MissionID = "firsttime";
        // The integer form of Random.Range excludes its maximum, so the time is a whole number
        // from 0 to 299.
        record.TimeElapsed = UnityEngine.Random.Range(0, 300);
        man.RecordGameResult(record);
        // The result is recorded before the next turn starts, so it counts towards the turn that
        // just finished.
        TournamentManager.Instance.CurrentTournament.StartNextTurn();

        whiteboard.UpdateState();
    }

    private void OnGUI()
    {
        GUILayout.Label(TournamentManager.Instance.ToString());
    }
}
