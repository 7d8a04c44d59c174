/*
 * Shared base for the game overview screens. Subclasses supply their buttons through SetupButtons,
 * which Awake calls with the screen's own Selectable, and route their final button to Finish.
 * While this screen is selected, the secondary action finishes it except on its first showing, and
 * pressing other controller buttons sends the player to the controls screen. Finish records the
 * overview as watched and its mission as beaten, then decides where to go based on currentState.
 */
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Manual;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using TMPro;
using UnityEngine;
using log4net;
using DarkTonic.MasterAudio;

public abstract class LearnMoreScreen : MenuScreen
{

    public enum State
    {
        FirstShowing,
        LearnMore,
        FromSetupRoom,
    }

    public TextMeshPro NextButtonText;
    /// <summary>
    /// Backing field for CurrentState. The subclasses' setters write it and then refresh their
    /// buttons.
    /// </summary>
    protected State currentState = State.LearnMore;
    public abstract State CurrentState { get; set; }

    protected static ILog logger = LogManager.GetLogger(typeof(LearnMoreScreen));

    protected abstract void SetupButtons(Selectable buttonParent);

    protected override void Awake()
    {
        base.Awake();
        SetupButtons(GetComponent<Selectable>());
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected override void Update()
    {
        base.Update();

        if (selectionActive)
        {
            // Action2 cannot close the first showing. There it counts as incorrect input instead,
            // through WasIncorrectInput(true).
            if (currentState != State.FirstShowing && KTInputManager.CurrentDevice.Action2.WasPressed)
            {
                Finish();
            }
            else if (KTInputManager.Instance.CurrentControlType != ControlType.Mouse
                && KTInputManager.Instance.CurrentControlType != ControlType.Gaze
                && MenuManager.WasIncorrectInput(currentState == State.FirstShowing))
            {
                // The controls screen is pushed rather than swapped, so this screen stays on the
                // stack underneath. Mouse and gaze users are exempt from this redirect.
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsScreen, MenuManager.TransitionType.Push);
            }
        }
    }

    protected void Finish()
    {
        ProgressionManager.Instance.RecordHasWatchedGameOverview();
        ProgressionManager.Instance.RecordBeatMission(MissionManager.GAME_OVERVIEW_MISSION_ID);

        switch (currentState)
        {

            case State.FirstShowing:
                // Both skip cases unlock the classification, so the HasUnlockedCurrentBombClass
                // check below passes and the verification screen is never shown.
                if(DemoManager.Instance.Settings.SkipVerificationFlow) {
                    logger.InfoFormat("DemoMode: {0}. Skipping verification flow by unlocking the current bomb classification.", DemoManager.Instance.Settings.Mode);
                    ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
                }
                else if(!AbstractPlatformUtil.Instance.RequiresVerificationScreen()) {
                    logger.Info("Platform does not require verification screen. Skipping verification flow by unlocking the current bomb classification.");
                    ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
                }

                if(!ProgressionManager.Instance.HasUnlockedCurrentBombClass()) {
                    MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.VerificationScreen, MenuManager.TransitionType.Swap);
                }
                else if(!ProgressionManager.Instance.HasCompletedControlsTutorial() && !KTInputManager.Instance.IsMotionControlMode())
                {
                    // Players in motion-control mode skip the controls tutorial and go straight to
                    // the exit transition.
                    MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
                }
                else {
                    SceneManager.Instance.UnlockState.ExitTransition();
                }
                break;
            // Reached from elsewhere in the menus, so the screen just pops back to the one beneath
            // it.
            case State.LearnMore:
                MenuManager.Instance.PopScreen();
                break;
            case State.FromSetupRoom:
            default:
                // Unlike the other cases, no MenuManager transition follows here. Selection is
                // therefore released directly before the scene's exit transition.
                ReleaseSelection();
                SceneManager.Instance.UnlockState.ExitTransition();
                break;
        }
    }
}
