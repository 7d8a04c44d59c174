/*
 * Shows the result page for a defused mission. The base ShowResultsPage starts DisplayCoroutine,
 * which reads the current record, stamps the page and types the remaining time, adding a star and
 * a new-best line when the record is the best. ImmediatelyShow is the skip path and reuses the
 * flags the coroutine set.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using UnityEngine;

public class ResultDefusedPage : ResultMissionPage
{
    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;
    public float AfterRemainingTimePause;
    public float AfterRemainingTimeStarPause;
    public TypewrittenText NewBestTime;

    /// <summary>
    /// Computed before the first wait, so ImmediatelyShow can rely on it even if the player skips
    /// during InitialDelay.
    /// </summary>
    protected bool isBestRecord;
    /// <summary>
    /// Stops a skip that comes after the star step from appending a second '*'.
    /// </summary>
    protected bool hasAddedStarToRemainingTime;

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

        string remainingTimeText = Util.GetResultsFormattedTimeRemaining(remainingTime);
        RemainingTime.FullText = remainingTimeText;
        // Reset here because FullText was just rebuilt without a star.
        hasAddedStarToRemainingTime = false;

        isBestRecord = RecordManager.Instance.IsBestRecord(record);

        yield return new WaitForSeconds(InitialDelay);

        Stamp.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
        KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position);

        yield return new WaitForSeconds(AfterStampPause);

        // TypeText returns how long the typing takes, so each wait covers the typing plus its
        // pause.
        float delay = RemainingTimeTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

        delay = RemainingTime.TypeText();
        yield return new WaitForSeconds(delay);

        if (isBestRecord)
        {
            yield return new WaitForSeconds(AfterRemainingTimePause);
            // The whole text is replaced and shown at once, so the star pops in rather than being
            // typed.
            RemainingTime.FullText = remainingTimeText + '*';
            hasAddedStarToRemainingTime = true;
            RemainingTime.ImmediatelyShowText();
            RemainingTime.PlaySound();

            yield return new WaitForSeconds(AfterRemainingTimeStarPause);
            delay = NewBestTime.TypeText();
            yield return new WaitForSeconds(delay);
        }

        // Cleared before completion so ButtonPressed treats the next press as a dismissal, not a
        // skip.
        displayRoutine = null;

        OnDisplayRoutineComplete();
    }

    protected override void ImmediatelyShow()
    {
        Stamp.SetActive(true);
        RemainingTimeTitle.ImmediatelyShowText();

        if (isBestRecord)
        {
            NewBestTime.ImmediatelyShowText();

            // A skip before the star step adds it here; a skip after it finds '*' already present.
            if (!hasAddedStarToRemainingTime)
            {
                RemainingTime.FullText += '*';
            }
        }

        RemainingTime.ImmediatelyShowText();
    }
}
