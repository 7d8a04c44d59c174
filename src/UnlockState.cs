/*
 * Runs the room where the first-launch, game-overview and controls-tutorial screens are shown.
 * Awake creates the room as a hidden child. EnterState shows the room, moves the player to its
 * spawn point, limits laser reach, loads the screens the chosen DisplayType can need and starts
 * the intro music. EnterTransitionComplete then swaps to the first of those screens.
 * ExitTransition fades out toward the setup state, and ExitState releases input, lifts the laser
 * limit, cleans up menus and hides the room.
 */
using log4net;
using Assets.Scripts.Progression;
using UnityEngine;

public class UnlockState : MonoBehaviour 
{
    protected static ILog logger = LogManager.GetLogger(typeof(UnlockState));
    public static readonly float MaxLaserDistanceOverride = 6f;

    public GameObject RoomPrefab;
    public float FadeInTime = 0.5f;
    protected GameObject roomGO;
    public GameObject Room { get { return roomGO; } }

    public enum DisplayType
    {
        FirstLaunch,
        GameOverview,
        Controls
    }

    /// <summary>
    /// Set by EnterState and read by EnterTransitionComplete; until EnterState runs, it holds
    /// FirstLaunch, the enum's default value.
    /// </summary>
    protected DisplayType currentType;

    void Awake () 
    {
        roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        roomGO.transform.parent = transform;
        // The scale is reset after parenting so that the room takes on this object's scale.
        roomGO.transform.localScale = Vector3.one;

        roomGO.SetActive(false);
	}

    public void EnterState(DisplayType type)
    {
        logger.InfoFormat("Entered UnlockState of DisplayType {0}", type);
        currentType = type;

        UnlockRoom room = roomGO.GetComponent<UnlockRoom>(); 
        roomGO.SetActive(true);
        // The room must have an UnlockRoom component with a PlayerSpawnPosition, or this line
        // throws.
        SceneManager.Instance.PlayerController.SetPosition(room.PlayerSpawnPosition.position);

        KTInputManager.Instance.SetMaxLaserDistance(MaxLaserDistanceOverride);

        MenuManager.Instance.LoadScreen(MenuManager.ScreenType.DossierMenuScreen);

        // Each screen that EnterTransitionComplete can pick for a type is loaded here for the same
        // type; for example, FirstLaunch loads LearnMore, Verification and ControlsTutorialIntro.
        switch (currentType)
        {
            case DisplayType.FirstLaunch:
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LearnMoreScreen);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.VerificationScreen);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialIntro);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialScreen);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialComplete);
                break;

            case DisplayType.GameOverview:
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.LearnMoreScreen);
                break;

            case DisplayType.Controls:
            // Any value not listed above is handled as Controls.
            default:
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialIntro);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialScreen);
                MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ControlsTutorialComplete);
                break;
        }

        MusicManager.Instance.PlayIntroMusic();
    }

    public void EnterTransitionComplete()
    {
        MenuManager.ScreenType screen;

        switch (currentType)
        {
            case DisplayType.FirstLaunch:
                // Checks run in order. An unwatched overview shows LearnMore in the FirstShowing
                // state, and a bomb class not yet unlocked shows Verification. An already
                // completed tutorial logs an error and shows LearnMore. Otherwise the controls
                // tutorial starts.
                if (!ProgressionManager.Instance.HasWatchedGameOverview())
                {
                    screen = MenuManager.ScreenType.LearnMoreScreen;
                    // LoadScreen's result is cast with as, so it must be a LearnMoreScreen, or
                    // setting CurrentState throws.
                    LearnMoreScreen lms = MenuManager.Instance.LoadScreen(screen) as LearnMoreScreen;
                    lms.CurrentState = LearnMoreScreen.State.FirstShowing;
                }
                else if (!ProgressionManager.Instance.HasUnlockedCurrentBombClass())
                {
                    screen = MenuManager.ScreenType.VerificationScreen;
                }
                else if (ProgressionManager.Instance.HasCompletedControlsTutorial())
                {
                    logger.Error("Trying to enter DisplayType.FirstLaunch UnlockState, but there appears to be no reason to do so! Showing game overview just for something to do...");
                    screen = MenuManager.ScreenType.LearnMoreScreen;
                }
                else
                {
                    screen = MenuManager.ScreenType.ControlsTutorialIntro;
                }
                break;
            case DisplayType.GameOverview:
                {
                    screen = MenuManager.ScreenType.LearnMoreScreen;
                    LearnMoreScreen lms = MenuManager.Instance.LoadScreen(screen) as LearnMoreScreen;
                    lms.CurrentState = LearnMoreScreen.State.FromSetupRoom;
                }
                break;
            case DisplayType.Controls:
            default:
                screen = MenuManager.ScreenType.ControlsTutorialIntro;
                break;
        }

        MenuManager.Instance.TransitionToScreen(screen, MenuManager.TransitionType.Swap, null);
        MusicManager.Instance.MusicController.ShouldFade = false;
    }

    public void ExitTransition()
    {
        // Fades out over FadeInTime and hands SceneManager a callback that enters the setup state.
        SceneManager.Instance.FadeOut(FadeInTime, () => { SceneManager.Instance.EnterSetupState(); });
    }

    public void ExitState()
    {
        // Undoes EnterState's input changes before the menus are cleaned up and the room is
        // hidden.
        KTInputManager.Instance.LetGo();

        KTInputManager.Instance.ClearMaxLaserDistance();
        MenuManager.Instance.Cleanup();
        
         this.roomGO.SetActive(false);
    }
}
