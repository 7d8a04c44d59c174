/*
 * Shows the exploded result for a free-play game, with the settings summary coming from
 * ResultFreeplayPage. DisplayCoroutine composes the remaining time and the cause of explosion
 * before its first wait. It then stamps the page and types four lines in turn, each wait lasting
 * the TypeText duration plus a configured pause. ImmediatelyShow is the skip path that
 * ResultPage.ButtonPressed uses to reveal everything at once.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using log4net;
using System;
using System.Collections;
using UnityEngine;

public class ResultFreeplayExplodedPage : ResultFreeplayPage
{
    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;
    public float AfterRemainingTimePause;
    public TypewrittenText CauseOfExplosionTitle;
    public float AfterCauseOfExplosionTitlePause;
    public TypewrittenText CauseOfExplosion;

    protected static ILog logger = LogManager.GetLogger(typeof(ResultFreeplayExplodedPage));

    protected override IEnumerator DisplayCoroutine()
    {
        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        TimeSpan remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
        RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(remainingTime);

        string causeText = string.Empty;
        // Defused yields an empty cause, running out of time gives a fixed phrase, and a
        // strike-out reports the component of the final strike.
        switch (record.Result)
        {
            case GameResultEnum.Defused:
                // Intentionally left blank, we should never get here
                break;
            case GameResultEnum.ExplodedDueToTime:
                causeText = "Time Ran Out";
                break;
            case GameResultEnum.ExplodedDueToStrikes:
                // Reads the final strike, so this branch needs Strikes to hold at least one entry.
                ComponentTypeEnum componentType = record.Strikes[record.Strikes.Length - 1].ComponentType;

                string componentName = record.Strikes[record.Strikes.Length - 1].GetComponentName();
                if (componentName == null)
                {
                    logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", componentType);
                }

                // A null name has already been logged above; the ComponentTypeEnum name is shown
                // in its place.
                causeText = componentName != null ? componentName : componentType.ToString();
                break;
        }

        CauseOfExplosion.FullText = causeText;

        yield return new WaitForSeconds(InitialDelay);

        Stamp.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
        KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position);

        yield return new WaitForSeconds(AfterStampPause);

        float delay = RemainingTimeTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

        delay = RemainingTime.TypeText();
        // The remaining time gets its own trailing pause before the cause title starts.
        yield return new WaitForSeconds(delay + AfterRemainingTimePause);

        delay = CauseOfExplosionTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterCauseOfExplosionTitlePause);

        delay = CauseOfExplosion.TypeText();
        yield return new WaitForSeconds(delay);

        // Cleared before completion, so later button presses become dismissals.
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
