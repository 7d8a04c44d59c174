/*
 * Base for free-play result pages: after the common ResultPage setup, it labels the page "Free
 * Play" and writes the current record's free-play settings into four text fields.
 */
using Assets.Scripts.Records;
using System;
using TMPro;
using UnityEngine;

public abstract class ResultFreeplayPage : ResultPage
{
    public TextMeshPro FreeplayTime;
    public TextMeshPro FreeplayModules;
    public TextMeshPro FreeplayNeedy;
    public TextMeshPro FreeplayHardcore;

    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        
        MissionName.Text = "Free Play";

        TimeSpan totalDuration = TimeSpan.FromSeconds(record.FreeplaySettings.Time);
        // Minutes are truncated from TotalMinutes, so 3725 seconds shows as "62:05" rather than
        // wrapping at the hour.
        FreeplayTime.text = string.Format("{0}:{1:00}", (int)totalDuration.TotalMinutes, totalDuration.Seconds);

        int numModules = record.FreeplaySettings.ModuleCount;
        // Only exactly one is singular; zero reads "0 Modules".
        FreeplayModules.text = string.Format("{0} {1}", numModules, (numModules != 1) ? "Modules" : "Module");

        FreeplayNeedy.text = !record.FreeplaySettings.HasNeedy ? "Needy: OFF" : "Needy: ON";
        FreeplayHardcore.text = !record.FreeplaySettings.IsHardCore ? "Hardcore: OFF" : "Hardcore: ON";
    }

}
