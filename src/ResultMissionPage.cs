/*
 * Base for mission result pages: after the common ResultPage setup, it looks up the current
 * record's mission and writes its time limit, module count and strike count, each with singular or
 * plural wording.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using System;
using TMPro;
using UnityEngine;

public abstract class ResultMissionPage : ResultPage
{
    public TextMeshPro InitialTime;
    public TextMeshPro NumModules;
    public TextMeshPro NumStrikes;

    public override void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        base.ShowResultsPage(onDismiss, delayBeforeInteractionAllowed);

        GameRecord record = RecordManager.Instance.GetCurrentRecord();
        Mission mission = MissionManager.Instance.GetMission(record.MissionID);

        TimeSpan totalDuration = TimeSpan.FromSeconds(mission.GeneratorSetting.TimeLimit);
        // Minutes are truncated from TotalMinutes, so a 300-second limit shows "5:00" and hours
        // never wrap.
        InitialTime.text = string.Format("{0}:{1:00}", (int) totalDuration.TotalMinutes, totalDuration.Seconds);

        int numModules = mission.GeneratorSetting.GetComponentCount();
        NumModules.text = string.Format("{0} {1}", numModules, (numModules != 1) ? "Modules" : "Module");

        int numStrikes = mission.GeneratorSetting.NumStrikes;
        NumStrikes.text = string.Format("{0} {1}", numStrikes, (numStrikes != 1) ? "Strikes" : "Strike");
    }
}
