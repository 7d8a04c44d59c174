/*
 * Shows a tournament game's result, with both outcomes handled on one page. ShowResultsPage caches
 * the current record, hides both stamps, picks DefusedStamp or Stamp by result and chains
 * OnDismissTest onto the caller's callback before the base setup. DisplayCoroutine and
 * ImmediatelyShow both read the cached record and stamp, so ShowResultsPage must run first. The
 * cause-of-explosion lines appear only when the result is not Defused.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using log4net;
using System;
using System.Collections;
using UnityEngine;

public class ResultTournamentPage : ResultMissionPage
{
    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;
    public float AfterRemainingTimePause;
    public TypewrittenText CauseOfExplosionTitle;
    public float AfterCauseOfExplosionTitlePause;
    public TypewrittenText CauseOfExplosion;

    public GameObject DefusedStamp;

    protected GameRecord record;

    protected GameObject stampToUse;

    protected static ILog logger = LogManager.GetLogger(typeof(ResultTournamentPage));

    [ContextMenu("Show Results Page")]
    public override void DebugShowResultsPage()
    {
        base.DebugShowResultsPage();
    }

    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        record = RecordManager.Instance.GetCurrentRecord();
        Mission mission = MissionManager.Instance.GetMission(record.MissionID);
        MissionName.Text = mission.DisplayName;
        // Both stamps are hidden first so only the chosen one appears when the coroutine activates
        // it.
        Stamp.SetActive(false);
        DefusedStamp.SetActive(false);
        stampToUse = record.Result == GameResultEnum.Defused ? DefusedStamp : Stamp;
        // Delegate combination runs OnDismissTest after the caller's handler with the same action;
        // if onDismiss was null, the result is just OnDismissTest.
        onDismiss += OnDismissTest;
        // Called after record and stampToUse are set, because it starts DisplayCoroutine, which
        // uses both.
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);
    }

    protected void OnDismissTest(UserAction action)
    {
        // Advances the tournament on any dismiss action, Continue or Retry, but only while a
        // tournament is running.
        if (TournamentManager.Instance.IsRunningTournament())
            TournamentManager.Instance.CurrentTournament.StartNextTurn();
    }

    protected override IEnumerator DisplayCoroutine()
    {
        // Any result other than Defused counts as an explosion.
        bool exploded = record.Result != GameResultEnum.Defused;

        TimeSpan remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
        RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(remainingTime);

        string causeText = string.Empty;
        // Defused keeps the cause empty, and the exploded check below never types it.
        switch (record.Result)
        {
            case GameResultEnum.Defused:
                break;
            case GameResultEnum.ExplodedDueToTime:
                causeText = "Time Ran Out";
                break;
            case GameResultEnum.ExplodedDueToStrikes:
                // Uses the final strike, so this branch needs Strikes to be non-empty.
                ComponentTypeEnum componentType = record.Strikes[record.Strikes.Length - 1].ComponentType;

                string componentName = record.Strikes[record.Strikes.Length - 1].GetComponentName();
                if (componentName == null)
                {
                    logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", componentType);
                }

                // Null component names are logged above and replaced by the enum name.
                causeText = componentName != null ? componentName : componentType.ToString();
                break;
        }

        CauseOfExplosion.FullText = causeText;

        yield return new WaitForSeconds(InitialDelay);

        stampToUse.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("Stamp", stampToUse.transform);
        KTInputManager.Instance.AddInteractionPunch(stampToUse.transform.position);

        yield return new WaitForSeconds(AfterStampPause);

        float delay = RemainingTimeTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

        delay = RemainingTime.TypeText();
        // The after-time pause is still taken on a defuse, just before the coroutine finishes.
        yield return new WaitForSeconds(delay + AfterRemainingTimePause);

        if (exploded)
        {
            delay = CauseOfExplosionTitle.TypeText();
            yield return new WaitForSeconds(delay + AfterCauseOfExplosionTitlePause);

            delay = CauseOfExplosion.TypeText();
            yield return new WaitForSeconds(delay);
        }

        // Cleared so ButtonPressed dismisses on the next press instead of skipping.
        displayRoutine = null;

        OnDisplayRoutineComplete();
    }

    protected override void ImmediatelyShow()
    {
        bool exploded = record.Result != GameResultEnum.Defused;

        stampToUse.SetActive(true);
        RemainingTimeTitle.ImmediatelyShowText();
        RemainingTime.ImmediatelyShowText();

        if (exploded)
        {
            CauseOfExplosionTitle.ImmediatelyShowText();
            CauseOfExplosion.ImmediatelyShowText();
        }
    }
}
