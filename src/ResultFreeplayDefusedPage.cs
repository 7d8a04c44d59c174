/*
 * Shows the defused result for a free-play game, with the settings summary coming from
 * ResultFreeplayPage. DisplayCoroutine sets the remaining time, stamps the page and types the
 * title and then the time. ImmediatelyShow reveals the same elements at once when the player
 * skips.
 */
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using UnityEngine;

public class ResultFreeplayDefusedPage : ResultFreeplayPage
{
    public TypewrittenText RemainingTimeTitle;
    public float AfterRemainingTimeTitlePause;
    public TypewrittenText RemainingTime;

    protected override IEnumerator DisplayCoroutine()
    {
        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        TimeSpan remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
        // Set before the first wait so a skip still shows the correct time.
        RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(remainingTime);

        yield return new WaitForSeconds(InitialDelay);

        Stamp.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("Stamp", Stamp.transform);
        KTInputManager.Instance.AddInteractionPunch(Stamp.transform.position);

        yield return new WaitForSeconds(AfterStampPause);

        float delay = RemainingTimeTitle.TypeText();
        yield return new WaitForSeconds(delay + AfterRemainingTimeTitlePause);

        delay = RemainingTime.TypeText();
        yield return new WaitForSeconds(delay);

        // Nulling displayRoutine marks the animation finished, so ButtonPressed dismisses instead
        // of skipping.
        displayRoutine = null;

        OnDisplayRoutineComplete();
    }

    protected override void ImmediatelyShow()
    {
        Stamp.SetActive(true);
        RemainingTimeTitle.ImmediatelyShowText();
        RemainingTime.ImmediatelyShowText();
    }
}
