/*
 * Shows the result page for an exploded mission. DisplayCoroutine, started by the base, sets the
 * remaining time and a cause of explosion from the current record before its first wait. It then
 * reveals the stamp and four typewritten lines in turn, each wait lasting the TypeText duration
 * plus a configured pause. ImmediatelyShow is the skip path, and it relies on those texts already
 * being set.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using log4net;
using System;
using System.Collections;
using UnityEngine;

public class ResultExplodedPage : ResultMissionPage
{
    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;
    public float AfterRemainingTimePause;
    public TypewrittenText CauseOfExplosionTitle;
    public float AfterCauseOfExplosionTitlePause;
    public TypewrittenText CauseOfExplosion;

    protected static ILog logger = LogManager.GetLogger(typeof(ResultExplodedPage));

    /// <summary>
    /// ContextMenu lets this be run from the Unity inspector; the override only calls the base
    /// debug display.
    /// </summary>
    [ContextMenu("Show Results Page")]
    public override void DebugShowResultsPage()
    {
        base.DebugShowResultsPage();
    }

    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        Mission mission = MissionManager.Instance.GetMission(record.MissionID);
        MissionName.Text = mission.DisplayName;
    }

    protected override IEnumerator DisplayCoroutine()
    {
        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        TimeSpan remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
        RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(remainingTime);

        string causeText = string.Empty;
        // Picks the cause line: Defused leaves it empty, a time-out gives a fixed phrase, and a
        // strike-out names the component of the final strike.
        switch (record.Result)
        {
            case GameResultEnum.Defused:
                // Intentionally left blank, we should never get here
                break;
            case GameResultEnum.ExplodedDueToTime:
                causeText = "Time Ran Out";
                break;
            case GameResultEnum.ExplodedDueToStrikes:
                // The last entry of Strikes is used, so this branch needs at least one strike
                // recorded.
                ComponentTypeEnum componentType = record.Strikes[record.Strikes.Length - 1].ComponentType;

                string componentName = record.Strikes[record.Strikes.Length - 1].GetComponentName();
                if (componentName == null)
                {
                    logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", componentType);
                }

                // When GetComponentName returns null, the error is logged and the enum name is
                // shown instead.
                causeText = componentName != null ? componentName : componentType.ToString();
                break;
        }

        // Set before the first yield, so a skip during InitialDelay still reveals the right cause.
        CauseOfExplosion.FullText = causeText;

        yield return new WaitForSeconds(InitialDelay);

        Stamp.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
        KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position);

        yield return new WaitForSeconds(AfterStampPause);

        float delay = RemainingTimeTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

        delay = RemainingTime.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimePause);

        delay = CauseOfExplosionTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterCauseOfExplosionTitlePause);

        delay = CauseOfExplosion.TypeText();
        yield return new WaitForSeconds(delay);

        // Cleared before OnDisplayRoutineComplete so the next button press dismisses rather than
        // skips.
        displayRoutine = null;

        OnDisplayRoutineComplete();
    }

    protected override void ImmediatelyShow()
    {
        Stamp.SetActive(true);
        RemainingTimeTitle.ImmediatelyShowText();
        RemainingTime.ImmediatelyShowText();
        CauseOfExplosionTitle.ImmediatelyShowText();
        CauseOfExplosion.ImmediatelyShowText();
    }
}
