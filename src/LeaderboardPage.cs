/*
 * Shows a mission's leaderboard as three parallel text columns: a percentile rank, a name and a
 * time. Populate or PopulateWithCurrentRecord drops any pending request and sends a new one
 * through the shared leaderboard mediator. The result or error comes back through the request's
 * events. While WaitBeforeDisplaying is set, received entries are held in lastEntries until
 * TryDisplayLeaderboard shows them. The friends/all filter lives in the shared services object
 * rather than on this page. The single button toggles that filter, or retries after an error. The
 * page adds and removes that button from its host page's selectables whenever the view is shown or
 * hidden.
 */
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Menu.Animations;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using log4net;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LeaderboardPage : MonoBehaviour
{
    public TMPro.TextMeshPro RankText;
    public TMPro.TextMeshPro NameText;
    public TMPro.TextMeshPro TimeText;

    public TMPro.TextMeshPro Subtitle;

    public GameObject ListObjects;
    public GameObject ErrorObjects;
    public TMPro.TextMeshPro ErrorText;

    public Selectable Button;
    public TMPro.TextMeshPro ButtonLabel;

    public GameObject[] Highlights;

    public GameObject AnimationRoot;

    [HideInInspector]
    public Assets.Scripts.BombBinder.IAdditionalPageSelectable PageForAdditionalSelectable;

    /// <summary>
    /// Results that arrived while WaitBeforeDisplaying was set. They are cleared by every request
    /// cleanup and after TryDisplayLeaderboard shows them.
    /// </summary>
    protected List<LeaderboardEntry> lastEntries;
    protected int lastTotalNumberOnServer;

    static protected ILog logger = LogManager.GetLogger(typeof(LeaderboardPage));

    protected bool friendsOnly;
    protected string lastMissionID;
    protected LeaderboardListRequest currentRequest;

    public bool WaitBeforeDisplaying { get; set; }

    /// <summary>
    /// Reads and writes the filter on AbstractServices, so the choice outlives this page. Setting
    /// it also refreshes the subtitle.
    /// </summary>
    protected bool FriendsOnly
    {
        get
        {
            return AbstractServices.Instance.LeaderboardsShowFriends;
        }

        set
        {
            AbstractServices.Instance.LeaderboardsShowFriends = value;
            UpdateTypeDisplay();
        }
    }

    private void Awake()
    {
        // Starts fully hidden. DisplayLeaderboard reveals the view only once a non-empty result
        // arrives. There is no request yet, so there is nothing to cancel.
        ClearLeaderboardDisplay(false, true);
    }

    public void Populate(string missionID, bool friends)
    {
        // Cancels any earlier request first, so a slow older response cannot overwrite this
        // mission's results.
        CleanupOldLeaderboardRequest();

        FriendsOnly = friends;
        lastMissionID = missionID;

        currentRequest = new LeaderboardListRequest(this, missionID, friends);
        currentRequest.OnLeaderboardError += Request_OnLeaderboardError;
        currentRequest.OnRecievedLeaderboard += Request_OnRecievedLeaderboard;

        AbstractServices.Instance.LeaderboardMediator.MakeRequest(currentRequest);
    }

    public void PopulateWithCurrentRecord(bool friends)
    {
        // The filter is set before the record is checked, so the subtitle still updates when no
        // record exists.
        CleanupOldLeaderboardRequest();

        FriendsOnly = friends;

        Assets.Scripts.Records.GameRecord gameRecord = Assets.Scripts.Records.RecordManager.Instance.GetCurrentRecord();
        if(gameRecord != null)
        {
            lastMissionID = gameRecord.MissionID;

            Assets.Scripts.Missions.Mission mission = Assets.Scripts.Missions.MissionManager.Instance.GetMission(gameRecord.MissionID);

            // For a defused game, the request also carries the record's leaderboard score. Any
            // other result falls back to a plain Populate for the same mission.
            if (gameRecord.Result == Assets.Scripts.Records.GameResultEnum.Defused)
            {
                currentRequest = new LeaderboardListRequest(this, mission.ID, friends, gameRecord.LeaderboardScore);
                currentRequest.OnLeaderboardError += Request_OnLeaderboardError;
                currentRequest.OnRecievedLeaderboard += Request_OnRecievedLeaderboard;

                AbstractServices.Instance.LeaderboardMediator.MakeRequest(currentRequest);
            }
            else
            {
                Populate(mission.ID, friends);
            }
        }
        else
        {
            logger.Error("Trying to populate leaderboard with current record, but there is no current record.");
        }
    }

    /// <summary>
    /// cleanupExistingRequests also cancels the pending request. hideEntireView also completes
    /// running animations, deactivates the page and unregisters the button. With both false, only
    /// the columns and highlights are emptied.
    /// </summary>
    public void ClearLeaderboardDisplay(bool cleanupExistingRequests, bool hideEntireView)
    {
        if(cleanupExistingRequests)
        {
            CleanupOldLeaderboardRequest();
        }

        this.RankText.text = string.Empty;
        this.NameText.text = string.Empty;
        this.TimeText.text = string.Empty;

        for (int i = 0; i < this.Highlights.Length; i++)
        {
            this.Highlights[i].SetActive(false);
        }

        if(hideEntireView)
        {
            MenuAnimationHelper.CancelAndCompleteAnimations(AnimationRoot);
            this.gameObject.SetActive(false);
            RemoveSelectables();
        }
    }

    /// <summary>
    /// Tells the mediator to drop every response meant for this page and unsubscribes both
    /// handlers, so a late reply cannot reach this page. It also discards any held results, so a
    /// newer request never shows stale entries.
    /// </summary>
    protected void CleanupOldLeaderboardRequest()
    {
        if(currentRequest != null)
        {
            AbstractServices.Instance.LeaderboardMediator.IgnoreAllResponses(this);
            currentRequest.OnLeaderboardError -= Request_OnLeaderboardError;
            currentRequest.OnRecievedLeaderboard -= Request_OnRecievedLeaderboard;
            currentRequest = null;
        }
        lastEntries = null;
        lastTotalNumberOnServer = 0;
    }

    private void Request_OnRecievedLeaderboard(List<LeaderboardEntry> entries, int totalNumberOnServer)
    {
        // Cleanup clears lastEntries before DisplayLeaderboard runs. If WaitBeforeDisplaying is
        // set, DisplayLeaderboard then stores the new entries.
        CleanupOldLeaderboardRequest();
        DisplayLeaderboard(entries, totalNumberOnServer);
    }

    private void Request_OnLeaderboardError(string userFacingReason)
    {
        CleanupOldLeaderboardRequest();
        // When the page is hidden, the error is not shown and the view stays hidden. A visible
        // page switches to the error panel, and its button becomes RETRY.
        if (this.gameObject.activeSelf) {
            ListObjects.SetActive(false);
            ErrorObjects.SetActive(true);
            ErrorText.text = userFacingReason;
            UpdateButtonText(true);
        }
    }

    protected void DisplayLeaderboard(List<LeaderboardEntry> entries, int totalNumberOnServer)
    {
        // An empty list, or leaderboards turned off in player settings, clears the columns and
        // leaves the view as it is.
        if (entries.Count > 0 && PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards)
        {
            if (WaitBeforeDisplaying)
            {
                lastEntries = entries;
                lastTotalNumberOnServer = totalNumberOnServer;
                return;
            }

            // The first result that arrives while the page is hidden animates it in and registers
            // the button with the host page.
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
                MenuAnimationHelper.CancelAndAnimateIn(AnimationRoot, null);
                AddSelectables();
            }

            UpdateButtonText(false);
            ListObjects.gameObject.SetActive(true);
            ErrorObjects.gameObject.SetActive(false);

            StringBuilder rankSB = new StringBuilder(LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW * 11);
            StringBuilder nameSB = new StringBuilder(LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW * 20);
            StringBuilder timeSB = new StringBuilder(LeaderboardCommon.MAX_LEADERBOARD_ENTRIES_TO_SHOW * 11);

            for (int i = 0; i < entries.Count; i++)
            {
                LeaderboardEntry entry = entries[i];

                rankSB.Append("Top ");

                // The rank becomes a percentage of everyone on the server, rounded up and clamped
                // to 1-100. For example, rank 3 of 1000 gives 0.3, which ceils to "Top 1%". Rank
                // 250 of 1000 gives "Top 25%".
                int percentile = Mathf.CeilToInt(((float)entry.Rank / totalNumberOnServer) * 100);
                if (percentile < 1)
                {
                    percentile = 1;
                }
                else if (percentile > 100)
                {
                    percentile = 100;
                }

                if (entry.Rank == 1)
                {
                    //Always show #1 as Top 1%.
                    percentile = 1;
                }

                rankSB.Append(percentile);
                rankSB.Append("%\n");

                //Remove invalid characters first
                if(!string.IsNullOrEmpty(entry.Name))
                {
                    entry.Name = System.Text.RegularExpressions.Regex.Replace(entry.Name, "[^(\\u0020-\\u005A|\\u005C|\\u005E-\\u007A|\\u007C|\\u007E)]", "-");/*regex: any invalid characters that aren't "invisible" ones are replaced with a -*/
                }

                //Then make things fit
                if (entry.Name != null && entry.Name.Length > LeaderboardCommon.MAX_NAME_LENGTH)
                {
                    nameSB.Append(entry.Name.Substring(0, LeaderboardCommon.MAX_NAME_LENGTH - 3));
                    nameSB.Append("...");
                }
                else
                {
                    nameSB.Append(entry.Name);
                }
                nameSB.Append("\n");

                // The score is read as milliseconds. For example, 125678 ms has TotalMinutes 2,
                // Seconds 5 and 678 ms. That gives 67.8, which rounds to 68 centiseconds, so the
                // line reads "2:05.68".
                System.TimeSpan time = new System.TimeSpan(0, 0, 0, 0, entry.Score);
                int centiseconds = Mathf.RoundToInt((time.Milliseconds / 10f));
                // 995-999 ms rounds to 100, which would print three digits, so it is held at 99.
                if(centiseconds > 99)
                {
                    centiseconds = 99;
                }
                timeSB.Append(string.Format("{0:D1}:{1:D2}.{2:D2}\n", (int)time.TotalMinutes, time.Seconds, centiseconds));

                // The columns are reassigned after every entry, so each one holds all lines built
                // so far.
                RankText.text = rankSB.ToString();
                NameText.text = nameSB.ToString();
                TimeText.text = timeSB.ToString();

                // Only the player's own row is highlighted. Rows past the end of Highlights get no
                // highlight.
                if (entry.IsMe && Highlights.Length > i)
                {
                    Highlights[i].SetActive(true);
                }
            }
        }
        else
        {
            logger.Info("Empty leaderboard returned. Not showing leaderboard.");
            //No top scores were found - don't show anything
            ClearLeaderboardDisplay(false, false);
        }
    }

    public void TryDisplayLeaderboard()
    {
        // The flag is cleared before displaying. Otherwise DisplayLeaderboard would store the
        // entries again instead of showing them.
        WaitBeforeDisplaying = false;

        if(lastEntries != null)
        {
            DisplayLeaderboard(lastEntries, lastTotalNumberOnServer);
            lastEntries = null;
            lastTotalNumberOnServer = 0;
        }
    }

    /// <summary>
    /// Registers the page's button with the host page, with ButtonPressed as its interact handler.
    /// </summary>
    protected void AddSelectables()
    {
        if(PageForAdditionalSelectable != null)
        {
            PageForAdditionalSelectable.AddSelectable(Button, new Selectable.OnInteractHandler(ButtonPressed));
        }
    }

    protected void RemoveSelectables()
    {
        if (PageForAdditionalSelectable != null)
        {
            // A fresh delegate for the same instance method compares equal in C#, so this
            // unsubscribes the handler added in AddSelectables.
            PageForAdditionalSelectable.RemoveSelectable(Button, new Selectable.OnInteractHandler(ButtonPressed));
        }
    }

    protected void UpdateTypeDisplay()
    {
        if (FriendsOnly)
        {
            Subtitle.text = "(Friends Only)";
        }
        else
        {
            Subtitle.text = "(All Players)";
        }
    }

    protected void UpdateButtonText(bool error)
    {
        if(error)
        {
            ButtonLabel.text = "RETRY";
        }
        else if(FriendsOnly)
        {
            ButtonLabel.text = "VIEW ALL";
        } else
        {
            ButtonLabel.text = "VIEW FRIENDS";
        }
    }

    protected bool ButtonPressed()
    {
        // When the list is showing, the button flips between friends and all players and reloads
        // the same mission.
        if(ListObjects.activeInHierarchy)
        {
            ClearLeaderboardDisplay(true, false);
            FriendsOnly = !FriendsOnly;
            UpdateButtonText(false);
            Populate(lastMissionID, FriendsOnly);
        }
        else if(ErrorObjects.activeInHierarchy && currentRequest == null)
        { //Retry
            if(!string.IsNullOrEmpty(lastMissionID))
            {
                logger.Info("Retrying leaderboard request...");
                ClearLeaderboardDisplay(true, false);
                Populate(lastMissionID, FriendsOnly);
            }
            else
            {
                logger.Error("Trying to retry leaderboard request, but the missionID is null/empty! This shouldn't happen...");
            }
        }
        return false;
    }
}
