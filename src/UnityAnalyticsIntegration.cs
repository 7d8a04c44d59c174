/*
 * Sends Unity Analytics a build-info event once at startup and a game-over event for each finished
 * game. Both go through a static Instance that survives scene loads.
 */
using Assets.Scripts;
using Assets.Scripts.Platform;
using Assets.Scripts.Records;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
    public static UnityAnalyticsIntegration Instance;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UnityAnalyticsIntegration));

    void Awake()
    {
        // A later instance replaces this reference.
        Instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }

    void Start()
    {
        Analytics.CustomEvent("buildInfo", new Dictionary<string, object>
        {
            { "version", BuildInfoManager.Instance.BuildInfo.Version },
            { "platform", SystemInfo.operatingSystem },
            { "identifier", SystemInfo.deviceUniqueIdentifier },
            { "isVRMode", AbstractPlatformUtil.Instance.IsVRMode() }
        });
    }

    public void OnEndGameEvent(GameRecord record)
    {
        // The cause is the component type of the last strike for a strikes explosion, "Time" for a
        // timeout, and "N/A" otherwise. A strikes result needs at least one recorded strike, or
        // the index below becomes -1.
        string cause = "N/A";
        if (record.Result == GameResultEnum.ExplodedDueToStrikes)
        {
            cause = record.Strikes[record.Strikes.Length - 1].ComponentType.ToString();
        }
        else if (record.Result == GameResultEnum.ExplodedDueToTime)
        {
            cause = "Time";
        }

        Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            { "mission", record.MissionID },
            { "result", record.Result.ToString() },
            { "cause", cause },
            { "remaining", record.TimeRemaining }
        });
    }
}
