/*
 * Drives a binder that shows exactly one of its pages at a time and opens or closes its cover
 * animation. Picking it up through the Selectable opens the cover and shows either the table of
 * contents or the last page. Letting go of the FloatingHoldable closes the cover. Each Show method
 * goes through ShowPage, which activates the matching page, sets the back page's visibility and
 * remembers the page for the next pickup; most then set up the shared LeaderboardPage for that
 * page. Leaving a DetailPage returns here through ShowInitialPage.
 */
using Assets.Scripts.Services;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BombBinder : MonoBehaviour
{
    public MissionTableOfContentsPageManager MissionTableOfContentsPageManager;
    public MissionDetailPage MissionDetailPage;
    public TutorialDetailPage TutorialDetailPage;

    public ResultDefusedPage ResultDefusedPage;
    public ResultExplodedPage ResultExplodedPage;
    public ResultFreeplayDefusedPage ResultFreeplayDefusedPage;
    public ResultFreeplayExplodedPage ResultFreeplayExplodedPage;

    public GameObject BackPage;

    public LeaderboardPage LeaderboardPage;

    public ResultTournamentPage ResultTournamentPage;

    public CrosshairOccluder FrontCoverOccluder;

    protected FloatingHoldable floatingHoldable;

    public Selectable Selectable { get; protected set; }

    protected Animator animator;
    protected bool isOpen;

    /// <summary>
    /// Set by DetailPage when a detail page is exited; once true, the first-time mission is no
    /// longer opened automatically.
    /// </summary>
    public bool HasShownMissionDetailOnce = false;

    /// <summary>
    /// Passed to the defused result pages; the exploded and tournament result pages are given 0
    /// instead.
    /// </summary>
    protected float openTime = 1;

    /// <summary>
    /// Page restored on pickup when contents are not reset; ShowPage never overwrites it with null.
    /// </summary>
    protected GameObject lastPageShown;

    public virtual void Awake()
    {
        Selectable = GetComponent<Selectable>();
        // Awake wires up pickup and let-go, so Selectable, FloatingHoldable and Animator must be
        // on the same object.
        Selectable.OnInteract += PickUp;
        floatingHoldable = GetComponent<FloatingHoldable>();
        floatingHoldable.OnLetGo += CloseCover;
        animator = GetComponent<Animator>();
        isOpen = false;
    }

    public void ShowInitialPage()
    {
        // Does nothing while the binder object is inactive.
        if (gameObject.activeSelf)
        {
            ShowPage(MissionTableOfContentsPageManager.gameObject);
            MissionTableOfContentsPageManager.ShowLastViewedPage();
            // DetailPage.OnExit sets the flag before calling back here, so leaving the first-time
            // detail returns to the contents instead of reopening that detail.
            if (Assets.Scripts.DemoManager.Instance.Settings.ShowFirstTimeMissionOnInitialBombBinderPickup && !HasShownMissionDetailOnce)
            {
                ShowMissionDetail("firsttime", MissionTableOfContentsPageManager.GetMissionEntry("firsttime").Selectable);
            }
            LeaderboardPage.ClearLeaderboardDisplay(true, true);
        }
    }

    public void ShowMissionDetail(string missionID, Selectable parent)
    {
        ShowPage(MissionDetailPage.gameObject);
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        MissionDetailPage.SetMission(Assets.Scripts.Missions.MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentToCIndex(), MissionTableOfContentsPageManager.GetCurrentPage());
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
        LeaderboardPage.PageForAdditionalSelectable = MissionDetailPage;
        // Mission details show leaderboard entries without waiting and are filled by mission ID.
        // The result pages set WaitBeforeDisplaying to true and are filled from the current
        // record.
        LeaderboardPage.WaitBeforeDisplaying = false;
        LeaderboardPage.Populate(missionID, AbstractServices.Instance.LeaderboardsShowFriends);
    }

    public void ShowTutorialDetail(string missionID, Selectable parent)
    {
        ShowPage(TutorialDetailPage.gameObject);
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        TutorialDetailPage.SetMission(Assets.Scripts.Missions.MissionManager.Instance.GetMission(missionID), parent, MissionTableOfContentsPageManager.GetCurrentToCIndex(), MissionTableOfContentsPageManager.GetCurrentPage());
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
    }

    public void ShowResultDefused(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultDefusedPage.gameObject);
        ResultDefusedPage.ShowResultsPage(onDismiss, openTime);
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
        LeaderboardPage.PageForAdditionalSelectable = ResultDefusedPage;
        LeaderboardPage.WaitBeforeDisplaying = true;
        LeaderboardPage.PopulateWithCurrentRecord(AbstractServices.Instance.LeaderboardsShowFriends);
    }

    public void ShowResultExploded(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultExplodedPage.gameObject);
        ResultExplodedPage.ShowResultsPage(onDismiss, 0);
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
        LeaderboardPage.PageForAdditionalSelectable = ResultExplodedPage;
        LeaderboardPage.WaitBeforeDisplaying = true;
        LeaderboardPage.PopulateWithCurrentRecord(AbstractServices.Instance.LeaderboardsShowFriends);
    }

    public void ShowResultFreeplayDefused(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultFreeplayDefusedPage.gameObject);
        // Freeplay results only clear the leaderboard and never fill it; the tournament page does
        // not touch it at all.
        ResultFreeplayDefusedPage.ShowResultsPage(onDismiss, openTime);
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
    }

    public void ShowResultFreeplayExploded(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultFreeplayExplodedPage.gameObject);
        ResultFreeplayExplodedPage.ShowResultsPage(onDismiss, 0);
        LeaderboardPage.ClearLeaderboardDisplay(true, true);
    }

    public void ShowResultTournamentPage(ResultPage.OnDismissEvent onDismiss)
    {
        ShowPage(ResultTournamentPage.gameObject);
        ResultTournamentPage.ShowResultsPage(onDismiss, 0);
    }

    protected bool PickUp()
    {
        // Outside motion control mode the binder reopens on the contents. In motion control mode
        // it returns to lastPageShown, which is null before any page has been shown, and that
        // hides every page.
        if (ShouldResetContentsOnClose())
        {
            ShowInitialPage();
        }
        else
        {
            ShowPage(lastPageShown);
        }
        OpenCover();
        return true;
    }

    protected bool ShouldResetContentsOnClose()
    {
        return !KTInputManager.Instance.IsMotionControlMode();
    }

    public void OpenCover()
    {
        // The isOpen guard makes repeated opens and closes do nothing, so the animator flag and
        // occluder change only on a real transition.
        if (!isOpen)
        {
            isOpen = true;
            animator.SetBool("IsOpen", isOpen);
            FrontCoverOccluder.gameObject.SetActive(true);
        }
    }

    public void CloseCover()
    {
        if (isOpen)
        {
            isOpen = false;
            animator.SetBool("IsOpen", isOpen);
            FrontCoverOccluder.gameObject.SetActive(false);
        }
    }

    protected void ShowPage(GameObject page)
    {
        // Each page is active only if it is the requested one; passing null or any other object
        // hides all eight.
        MissionTableOfContentsPageManager.gameObject.SetActive(MissionTableOfContentsPageManager.gameObject == page);
        MissionDetailPage.gameObject.SetActive(MissionDetailPage.gameObject == page);
        TutorialDetailPage.gameObject.SetActive(TutorialDetailPage.gameObject == page);
        ResultDefusedPage.gameObject.SetActive(ResultDefusedPage.gameObject == page);
        ResultExplodedPage.gameObject.SetActive(ResultExplodedPage.gameObject == page);
        ResultFreeplayDefusedPage.gameObject.SetActive(ResultFreeplayDefusedPage.gameObject == page);
        ResultFreeplayExplodedPage.gameObject.SetActive(ResultFreeplayExplodedPage.gameObject == page);
        ResultTournamentPage.gameObject.SetActive(ResultTournamentPage.gameObject == page);

        // Contents and detail pages always show the back page. The four non-tournament result
        // pages show it only when leaderboards are available and enabled in player settings. Any
        // other page hides it.
        if (MissionTableOfContentsPageManager.gameObject == page)
        {
            BackPage.SetActive(true);
        }
        else if (MissionDetailPage.gameObject == page || TutorialDetailPage.gameObject == page)
        {
            BackPage.SetActive(true);
        }
        else if (ResultDefusedPage.gameObject == page || ResultExplodedPage.gameObject == page || ResultFreeplayDefusedPage.gameObject == page || ResultFreeplayExplodedPage.gameObject == page)
        {
            BackPage.SetActive(AbstractServices.Instance.LeaderboardsAvailable() && Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.ShowLeaderBoards);
        }
        else
        {
            BackPage.SetActive(false);
        }

        if (page != null) {
            lastPageShown = page;
        }
    }

    protected void HideContents()
    {
        // Clears the pages only while the cover is closed; ShowPage(null) leaves lastPageShown
        // unchanged.
        if (!isOpen)
        {
            ShowPage(null);
        }
    }
}
