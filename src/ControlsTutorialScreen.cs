/*
 * Runs a step-by-step controls tutorial as a state machine. Each assignment to CurrentState runs
 * that state's entry code, which subscribes handlers to bomb, wire, button and selection events,
 * and those handlers move CurrentState on when the player does the expected action. Update watches
 * the held object each frame, fires OnLetGoOfAllObjects when the player goes from holding
 * something to holding nothing, and checks inspect rotation. OnRotation, hooked to the tilt event
 * in OnEnable, checks the rotate step. Pause sets a flag that freezes state changes; Escape opens
 * a dossier screen and restores the held object and selection when it exits.
 * TrackedControllerHighlights polls CurrentState to pulse the controller buttons for the current
 * step.
 */
using System;
using Assets.Scripts.Menu.ControlsTutorial;
using UnityEngine;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;


// This screen controls a tutorial layer that assists players in learning how to perform
// the various implemented verbs within the game environment.

public class ControlsTutorialScreen : MenuScreen
{
  // MARK: States (also the control flow)

  public enum State
  {
    /// <summary>
    /// Member order is relied on: handlers test conditions such as CurrentState &lt;
    /// State.PressButton, so an event that fires again after the player has passed its step does
    /// nothing. Reordering members changes which steps can still advance.
    /// </summary>
    Waiting,
    SelectBomb,
    CutWire,
    PlacingNewBomb,
    SelectNewBombA,
    SelectNewBombB,
    PressButton,
    PressButtonDeselectWires,
    Rotate,
    Inspect,
    DeselectAndFinish
  }

  /// <summary>
  /// Handlers added in a case stay attached after the state moves on, so each one checks
  /// CurrentState before acting.
  /// </summary>
  public State CurrentState
  {
    get
    {
      return currentState;
    }
    set
    {
      // Assignments made while paused are dropped rather than queued, and assigning the current
      // state again does not run its case a second time.
      if (paused || currentState == value) return;
      // oldState lets SelectNewBombB and PressButton tell which state they were reached from.
      State oldState = currentState;
      currentState = value;

      switch (currentState)
      {
        case State.Waiting:
          break;

        case State.SelectBomb:
          {
            // select bomb 1
            Bomb1.OnInteract += delegate
            {
              if (CurrentState < State.CutWire)
              {
                PlayCorrectSound();
                CurrentState = State.CutWire;
              }
              return true;
            };
            break;
          }
        case State.CutWire:
          {
            VisualPing();

            // show the rotated card so the player can see the numbers on the card
            DiagramRotated.Disabled = false;
            DiagramFront.Disabled = true;

            // cut the wire
            TutorialWireSetComponent wireSet = Bomb1.GetComponentInChildren<TutorialWireSetComponent>();
            // Only the wire at index 2 advances; snipping any other wire leaves the state in
            // CutWire with no chime.
            wireSet.OnWireSnipped += delegate (int wireIndex)
            {
              if (wireIndex == 2)
              {
                PlayCorrectSound();
                CurrentState = State.PlacingNewBomb;
              }
            };
            break;
          }
        case State.PlacingNewBomb:
          {
            // show the new bomb (children are already deactivated)
            FloatingHoldable holdable = Bomb1.GetComponent<FloatingHoldable>();
            holdable.OrigPosition = Bomb1PlacementAnchor.position;
            holdable.OrigRotation = Bomb1PlacementAnchor.rotation;
            // set bomb unselectable after holdable so it will hide the area
            Bomb2.gameObject.SetActive(true);
            // Bomb2's selectable area stays off until every animate-in component has reported
            // completion, so it cannot be picked while animating.
            if (Bomb2.SelectableArea != null) Bomb2.SelectableArea.DeactivateSelectableArea();

            // wait for visuals
            int onCompleteCurrentCount = 0;
            // Counts completions across all MenuAnimateInBase components: with three of them, the
            // third callback brings onCompleteCurrentCount to 3 and runs animationComplete once;
            // with none, it runs immediately below.
            int onCompleteTargetCount = Bomb2.GetComponents<MenuAnimateInBase>().Length;
            Action animationComplete = delegate
            {
              // Rebuilds this screen's root selectable with both bombs as children and
              // re-initialises it so Bomb2 can be navigated to.
              Selectable bombSelectable = GetComponent<Selectable>();
              bombSelectable.Children = new Selectable[] { Bomb1, Bomb2 };
              bombSelectable.Init();
              if (Bomb2.SelectableArea != null) Bomb2.SelectableArea.ActivateSelectableArea();

              // The branch depends on where selection sits: at this root it goes to
              // SelectNewBombB, anywhere else to SelectNewBombA, whose let-go handler later also
              // leads to B.
              if (KTInputManager.Instance.SelectableManager.GetCurrentParent() == bombSelectable)
              {
                CurrentState = State.SelectNewBombB;
              }
              else
              {
                CurrentState = State.SelectNewBombA;
              }
            };
            if (onCompleteTargetCount == 0)
            {
              animationComplete();
            }
            else
            {
              foreach (MenuAnimateInBase animComponent in Bomb2.GetComponents<MenuAnimateInBase>())
              {
                animComponent.AnimateIn(delegate
                {
                  ++onCompleteCurrentCount;
                  if (onCompleteCurrentCount == onCompleteTargetCount) animationComplete();
                });
              }
            }
            break;
          }

        // select either bomb and dont' release the originally held bomb.
        case State.SelectNewBombA: 
          {
            VisualPing();

            // This runs on every later let-go, not just once. The guard stops it from pulling a
            // later state back to SelectNewBombB, and Bomb1's holdable target is reassigned each
            // time.
            OnLetGoOfAllObjects += delegate
            {
              Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;

              if (CurrentState < State.SelectNewBombB)
              {
                CurrentState = State.SelectNewBombB;
              }
            };

            // Interacting with Bomb2 from this state skips SelectNewBombB and goes straight to
            // PressButton.
            Bomb2.OnInteract += delegate
            {
              Bomb1.GetComponent<FloatingHoldable>().HoldableTarget = Bomb1HoldableTarget;

              if (CurrentState < State.PressButton)
              {
                PlayCorrectSound();
                CurrentState = State.PressButton;
              }
             
              return true;
            };
            break;
          }
        case State.SelectNewBombB:
          {
            VisualPing();

            // When arriving from SelectNewBombA, the Bomb2 handler added there already makes this
            // advance, so a second copy is not subscribed.
            if (oldState != State.SelectNewBombA)
            {
              
              Bomb2.OnInteract += delegate
              {
                if (CurrentState < State.PressButton)
                {
                  PlayCorrectSound();
                  CurrentState = State.PressButton;
                }

                return true;
              };
            }
            
            break;
          }
        case State.PressButton:
          {
            VisualPing();

            // PressButtonDeselectWires can fall back to PressButton, so subscriptions happen only
            // on the first arrival from an earlier state. Re-entering from the deselect state only
            // pings.
            if (oldState < State.PressButton)
            {

              // press button
              TutorialButtonComponent button = Bomb2.GetComponentInChildren<TutorialButtonComponent>();
              // Releasing the tutorial button moves on to Rotate from either PressButton or
              // PressButtonDeselectWires.
              button.OnReleaseAction += delegate
              {
                if (CurrentState < State.Rotate)
                {
                  PlayCorrectSound();
                  CurrentState = State.Rotate;
                }
              };

              // select wire to check the boundary
              Bomb2WireModule.OnInteract += delegate
              {
                // Selecting the wire module enters PressButtonDeselectWires, where the controller
                // highlights switch to the deselect button.
                if (CurrentState < State.PressButtonDeselectWires)
                {
                  CurrentState = State.PressButtonDeselectWires;
                }
                return true;
              };

              // check deselection and reset the control flow if the player misses the proper part of the control
              Selectable.OnDeselectHandler onDeselect = delegate (Selectable newSelectable)
              {
                // Scans the wire module's children for the newly selected item. Moving to anything
                // outside them while in PressButtonDeselectWires drops back to PressButton.
                bool newIsChild = false;
                foreach (Selectable child in Bomb2WireModule.Children)
                {
                  if (newSelectable == child)
                  {
                    newIsChild = true;
                  }
                }
                if (!newIsChild && CurrentState == State.PressButtonDeselectWires)
                  CurrentState = State.PressButton;
              };
              foreach (Selectable child in Bomb2WireModule.Children)
              {
                // Null children are skipped, and every remaining child shares the one onDeselect
                // delegate.
                if (child != null) child.OnDeselect += onDeselect;
              }
            }
            break;
          }
        case State.PressButtonDeselectWires:
          break;
        case State.Rotate:
          {
            VisualPing();

            // begin monitoring for rotation
            lastRotationFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            // The tilt at entry becomes the baseline that OnRotation measures against; Update
            // replaces it if the player switches to another holdable.
            initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
            monitoringRotation = true;
            // Cleared on entry so that tilt seen before this step does not count toward it.
            hasRotatedHorizontal = false;
            break;
          }
        case State.Inspect:
          {
            VisualPing();

            // begin monitoring for inspection
            lastInspectFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            // Inspection is measured against the ControlsInspectTransform rotation at entry and
            // checked each frame in Update.
            initialInspect = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
            monitoringInspect = true;
            break;
          }
        case State.DeselectAndFinish:
          {
            VisualPing();

            // deselect everything
            OnLetGoOfAllObjects += delegate
            {
              // The let-go handler may fire again during the half-second delay; transitioningAway
              // lets only the first call start the exit, and a let-go while paused is ignored.
              if (paused || transitioningAway) return;
              transitioningAway = true;
              ReleaseSelection();

              // After half a second, hides the tutorial layer, detaches the callouts from this
              // screen and swaps to the completion screen.
              StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.5f, delegate
              {
                // now that all parts are deselected, turn off the tutorial layer
                TutorialController tutorialController = AbstractPlatformUtil.Instance.PlayerController.TutorialController;
                if (tutorialController != null)
                {
                  tutorialController.SetVisible(false);
                }  
                if (ControllerCallouts != null)
                {
                  ControllerCallouts.Screen = null;
                }

                // and navigate elsewhere
                MenuManager.Instance.SetCameraAnimationTarget(-1);
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialComplete,
                  MenuManager.TransitionType.Swap, null);
              }));
            };
            break;
          }
      }
    }
  }

  // MARK: Configuration

  public Color AmbientLight;

  public ControlsTutorialText TutorialText;
  public ControlsTutorialText TutorialTextNonVR;

  public ControlsDiagram DiagramFront;
  public ControlsDiagram DiagramRotated;

  /// <summary>
  /// Degrees the probe vector must turn in OnRotation before the rotate step counts; the inspect
  /// check in Update uses a fixed 45 instead.
  /// </summary>
  public float RotateAngleThreshold = 45f;

  /// <summary>
  /// Delay passed to each VisualPing call.
  /// </summary>
  public float FirstPingDelay = 0.25f;

  /// <summary>
  /// Bomb2 stays inactive after Load until PlacingNewBomb activates it.
  /// </summary>
  public Selectable Bomb1;
  public Selectable Bomb2;
  public Selectable Bomb2WireModule;

  public Transform Bomb1PlacementAnchor;
  /// <summary>
  /// Assigned to Bomb1's holdable whenever the player lets go or picks Bomb2 during SelectNewBombA.
  /// </summary>
  public HoldableTarget Bomb1HoldableTarget;

  public TexturePacker PackedObjects;

  public ShadowInfo ShadowInfo;

  // MARK: Callout management

  protected ControllerCallouts ControllerCallouts;


  // MARK: Current state variables

  protected State currentState;

  /// <summary>
  /// Set at the end of StartTutorial; before that, SetupSelection selects nothing and
  /// ReleaseSelection takes no snapshot.
  /// </summary>
  protected bool hasStarted = false;


  // MARK: Rotation Monitoring State

  protected bool monitoringRotation = false;
  /// <summary>
  /// Sticky flag: set once any tilt event changes the probe's x component, and cleared only when
  /// entering Rotate or completing it.
  /// </summary>
  protected bool hasRotatedHorizontal = false;
  protected FloatingHoldable lastRotationFloatingHoldable = null;
  /// <summary>
  /// The held object seen on the previous Update; comparing it with the new one detects the let-go
  /// edge.
  /// </summary>
  protected FloatingHoldable currentFloatingHoldable = null;
  protected Vector3 initialTilt;


  // MARK: Inspection Monitoring State

  protected bool monitoringInspect = false;
  protected FloatingHoldable lastInspectFloatingHoldable = null;
  protected Quaternion initialInspect;


  // MARK: Exit State

  protected bool transitioningAway = false;


  // MARK: Pause State

  protected bool paused;
  /// <summary>
  /// Set when the start delay ends while paused, so that Resume starts the tutorial instead.
  /// </summary>
  protected bool startTutorialOnResume = false;

  /// <summary>
  /// Selection captured by ReleaseSelection and restored by SetupSelection after a pause.
  /// </summary>
  protected Selectable pausedRootSelectable = null;
  protected Selectable pausedParentSelectable = null;

  protected DossierTitleMenuScreen dossierScreen;


  // MARK: Pause Holdable State

  protected FloatingHoldable oldHoldable;
  /// <summary>
  /// The held object's base rotation, stored while the dossier screen is open and reapplied when it
  /// exits.
  /// </summary>
  protected Quaternion oldRotation;


  // MARK: Events

  private Action OnLetGoOfAllObjects;


  // MARK: Operations

  [ContextMenu("Load")]
  public override void Load()
  {
    // The loaded flag makes repeated Load calls no-ops.
    if (!loaded)
    {
      GameObject scene = gameObject;

      // preload the hidden objects, merging static stuff early
      Bomb2.gameObject.SetActive(true);

      // Bomb2 is active only during batching and is hidden again afterwards. PrepareForBatch runs
      // on every BombComponent, inactive ones included, before the static combine, and
      // BatchComplete runs after it.
      BombComponent[] components = scene.GetComponentsInChildren<BombComponent>(true);
      foreach (BombComponent component in components)
      {
        component.PrepareForBatch();
      }
      StaticCombiner.CombineStatic(Bomb1.gameObject);
      StaticCombiner.CombineStatic(Bomb2.gameObject);

      Bomb2.gameObject.SetActive(false);
      foreach (BombComponent component in components)
      {
        component.BatchComplete();
      }

      loaded = true;
    }
  }

  /// <summary>
  /// Subscribes OnRotation here and removes it in OnDisable, so tilt events reach the screen only
  /// while it is enabled. The laser limit cleared here is restored there from UnlockState.
  /// </summary>
  protected void OnEnable()
  {
    // set the first state (DOES NOT TRIGGER STATE MACHINE)
    CurrentState = State.Waiting;

    RenderSettings.ambientLight = AmbientLight;

    SceneManager.Instance.CurrentRoom.ShadowInfo = ShadowInfo;

    // disable max distance location
    KTInputManager.Instance.ClearMaxLaserDistance();

    // listen for rotation
    KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally += OnRotation;
  }

  protected void OnDisable()
  {
    KTInputManager.Instance.SetMaxLaserDistance(global::UnlockState.MaxLaserDistanceOverride);

    // stop listening for rotation
    KTInputManager.Instance.SelectableManager.OnHeldObjectTiltChangedExternally -= OnRotation;
  }


  public override void EnterScreenComplete()
  {
    base.EnterScreenComplete();

    MenuManager.Instance.SetCameraAnimationTarget(0);

    // show all stuff associated with this scene
    TutorialController tutorialController = AbstractPlatformUtil.Instance.PlayerController.TutorialController;
    // Callouts exist only when the player controller has a TutorialController with a
    // ControllerCallouts component; otherwise ControllerCallouts stays null, and each use checks
    // for that.
    if (tutorialController != null)
    {
      tutorialController.SetVisible(true);
      ControllerCallouts = tutorialController.GetComponent<ControllerCallouts>();
      if (ControllerCallouts != null)
      {
        ControllerCallouts.Screen = this;
      }
    } 

    // allow a little time for the holdable to settle into place
    StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.75f, delegate
    {
      // If the screen is paused when the 0.75 s delay ends, starting is deferred to Resume through
      // startTutorialOnResume.
      if (!paused) StartTutorial();
      else startTutorialOnResume = true;
    }));
  }


  public override void SetupSelection()
  {
    base.SetupSelection();

    // Once started, a pause snapshot missing either part falls back to the root's default child.
    if (hasStarted)
    {
      Selectable rootSelectable = gameObject.GetComponent<Selectable>();
      if (pausedRootSelectable == null || pausedParentSelectable == null)
      {
        // select the default
        KTInputManager.Instance.RootSelectable = rootSelectable;
        KTInputManager.Instance.Select(rootSelectable.Children[rootSelectable.DefaultSelectableIndex]);
      }
      else
      {
        // resume from pause selectable
        KTInputManager.Instance.RootSelectable = pausedRootSelectable;
        KTInputManager.Instance.Select(pausedParentSelectable.GetCurrentChild());
      }
    }
  }

  public override void ReleaseSelection()
  {
    if (hasStarted)
    {
      // The snapshot is taken before base.ReleaseSelection and the RootSelectable reset below,
      // because RootSelectable is null after that reset.
      pausedRootSelectable = KTInputManager.Instance.RootSelectable;
      pausedParentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentParent();
    }

    base.ReleaseSelection();
    KTInputManager.Instance.RootSelectable = null;
  }


  public override void Pause()
  {
    base.Pause();
    // While paused is true the CurrentState setter ignores assignments, so events fired behind the
    // pause menu do not advance the tutorial.
    paused = true;

    // pause text
    TutorialText.Pause();
    TutorialTextNonVR.Pause();
    DiagramFront.Pause();
    DiagramRotated.Pause();
    if (ControllerCallouts != null)
    {
      ControllerCallouts.Pause();
    }
  }

  public override void Resume()
  {
    base.Resume();
    paused = false;

    // resume text
    TutorialText.Resume();
    TutorialTextNonVR.Resume();
    DiagramFront.Resume();
    DiagramRotated.Resume();
    if (ControllerCallouts != null)
    {
      ControllerCallouts.Resume();
    }


    if (startTutorialOnResume)
    {
      startTutorialOnResume = false;
      StartTutorial();
    }
  }


  private void StartTutorial()
  {
    // start displaying front diagram
    DiagramFront.Pause();
    // The front diagram is paused now and resumed after one second; the rotated one stays disabled
    // until CutWire swaps them.
    DiagramRotated.Disabled = true;

    // initialize the rest of the state machine
    CurrentState = State.SelectBomb;

    // delay resume of callouts so it's not distracting
    StartCoroutine(Util.PerformDelegateAfterDelayRoutine(1.0f, delegate
    {
      DiagramFront.Resume();
    }));

    // initialize input
    if (selectionActive)
    {
      // Input is taken here only if selection is already active; otherwise SetupSelection selects
      // the default once hasStarted is true.
      Selectable rootSelectable = gameObject.GetComponent<Selectable>();
      KTInputManager.Instance.RootSelectable = rootSelectable;
      KTInputManager.Instance.SelectRootDefault();
    }

    hasStarted = true;
  }


  protected override void Update()
  {
    // check for release-all event
    FloatingHoldable formerFloatingHoldable = currentFloatingHoldable;
    // Fires on each change from holding something to holding nothing, and every let-go handler
    // subscribed by earlier states runs together.
    currentFloatingHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
    if (formerFloatingHoldable != null && currentFloatingHoldable == null && OnLetGoOfAllObjects != null)
    {
      OnLetGoOfAllObjects();
    }

    if (monitoringRotation)
    {
      // check to see if we've switched holdables, and reset our rotation detection if so
      if (lastRotationFloatingHoldable != currentFloatingHoldable && currentFloatingHoldable != null)
      {
        // Switching held objects rebases the tilt, so rotation is measured on the new object from
        // its current pose.
        lastRotationFloatingHoldable = currentFloatingHoldable;
        initialTilt = KTInputManager.Instance.SelectableManager.GetHeldObjectTiltEulerAngles();
      }
    }

    if (monitoringInspect)
    {
      // check to see if we've switched holdables, and reset our inspect detection if so
      if (lastInspectFloatingHoldable != currentFloatingHoldable && currentFloatingHoldable != null)
      {
        lastInspectFloatingHoldable = currentFloatingHoldable;
        initialInspect = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
      }

      // detect rotation & if so proceed to the next step
      if (lastInspectFloatingHoldable != null)
      {
        Quaternion current = KTInputManager.Instance.SelectableManager.ControlsInspectTransform.rotation;
        // Both rotations are applied to Vector3.one and compared. Vector3.Angle yields 0 to 180
        // degrees, and more than 45 ends monitoring and moves to DeselectAndFinish.
        float rot = Vector3.Angle(initialInspect * Vector3.one, current * Vector3.one);
        if (Mathf.Abs(rot) > 45f)
        {
          monitoringInspect = false;
          PlayCorrectSound();
          CurrentState = State.DeselectAndFinish;
        }
      }
    }

    base.Update();

    // escape pauses if possible
    if (selectionActive && KTInputManager.Instance.AllowEscapeToActivateMenu() && Input.GetKeyDown(KeyCode.Escape))
    {
      // deselect the current child and the group so the selection shows a non-current state
      ReleaseSelection();

      // suspend selection from the background objects
      Pause();

      // While the dossier screen is open, the held object is paused and detached from the
      // selectable manager, and its base rotation is saved for restoring.
      oldHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
      if (oldHoldable != null)
      {
        oldHoldable.Pause();
        KTInputManager.Instance.SelectableManager.TutorialSetHoldable(null);
        oldRotation = KTInputManager.Instance.SelectableManager.GetBaseHeldObjectTransform().rotation;
      }
      dossierScreen = Instantiate<DossierTitleMenuScreen>(MenuManager.Instance.DossierTitleMenuScreenPrefab);
      dossierScreen.Mode = DossierTitleMenuScreen.DossierMode.ControlsTutorialScreen;
      dossierScreen.transform.parent = MenuManager.Instance.transform;
      dossierScreen.transform.localPosition = Vector3.zero;
      dossierScreen.transform.localScale = Vector3.one;
      dossierScreen.gameObject.SetActive(true);
      dossierScreen.Load();
      // Selection moves to the dossier screen only after its enter transition completes.
      dossierScreen.EnterScreen(delegate
      {
        dossierScreen.SetupSelection();
      });

      dossierScreen.OnScreenExitComplete = delegate
      {
        // On exit the holdable is reattached first; then Resume clears paused, and SetupSelection
        // restores the captured selection.
        KTInputManager.Instance.SelectableManager.TutorialSetHoldable(oldHoldable);
        if (oldHoldable != null)
        {
          KTInputManager.Instance.SelectableManager.SetBaseHeldObjectTransformRotation(oldRotation);
          oldHoldable.Resume();
        }
        Resume();
        SetupSelection();
        Destroy(dossierScreen);
      };
    }
  }


  // MARK: Input relays

  protected void OnRotation(Vector3 newValue)
  {
    // Only tilt of the object held when monitoring started, or last rebased in Update, counts.
    if (monitoringRotation && KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == lastRotationFloatingHoldable)
    {
      // update rotation detection
      Vector3 from = Quaternion.Euler(initialTilt) * Vector3.one;
      Vector3 to = Quaternion.Euler(newValue) * Vector3.one;
      // Any tilt event whose probe x differs from the baseline's sets the flag, and it stays set
      // even if the object turns back.
      if (!Mathf.Approximately(from.x - to.x, 0))
      {
        hasRotatedHorizontal = true;
      }

      // detect rotation & if so proceed to the next step
      if (Vector3.Angle(from, to) > RotateAngleThreshold && hasRotatedHorizontal && CurrentState < State.DeselectAndFinish)
      {
        monitoringRotation = false;
        hasRotatedHorizontal = false;
        PlayCorrectSound();
        CurrentState = State.DeselectAndFinish;
      }
    }
  }


  //////////////////////////////////////////
  //  HELPERS
  //////////////////////////////////////////

  // Helper: Correct sound
  protected void PlayCorrectSound()
  {
    DarkTonic.MasterAudio.MasterAudio.PlaySound("CorrectDigitalChime");
  }

  protected void VisualPing()
  {
    // Only TutorialText is pinged, and only while its object is active.
    if (TutorialText.gameObject.activeSelf)
    {
      TutorialText.VisualPing.Ping(FirstPingDelay);
    }
  }

}


/// <summary>
/// Mirrors the tutorial state onto controller button highlights each frame. Disabled is treated as
/// Waiting, a state change resyncs every pulse, and each button then pulses only in its listed
/// states.
/// </summary>
public class TrackedControllerHighlights : ControllerCallouts
{
  public PulsingEmissive SelectButton;
  public PulsingEmissive DeselectButton;
  public PulsingEmissive Rotate;
  public PulsingEmissive ChangeSel;
  public PulsingEmissive L1;
  public PulsingEmissive L2;
  public PulsingEmissive R1;
  public PulsingEmissive R2;

  public override void Reset()
  {
    // Returns to a detached, unpaused Waiting state with every highlight off.
    screen = null;
    Disabled = false;
    paused = false;
    currentState = ControlsTutorialScreen.State.Waiting;
    SelectButton.Pulsing = false;
    DeselectButton.Pulsing = false;
    Rotate.Pulsing = false;
    ChangeSel.Pulsing = false;
    L1.Pulsing = false;
    L2.Pulsing = false;
    R1.Pulsing = false;
    R2.Pulsing = false;
  }

  protected void Update()
  {
    // With no screen attached, as after DeselectAndFinish clears it, all highlights go dark.
    if (Screen == null)
    {
      SelectButton.Pulsing = false;
      DeselectButton.Pulsing = false;
      Rotate.Pulsing = false;
      ChangeSel.Pulsing = false;
      L1.Pulsing = false;
      L2.Pulsing = false;
      R1.Pulsing = false;
      R2.Pulsing = false;
      return;
    }

    if (paused) return;

    ControlsTutorialScreen.State newState = Disabled ? ControlsTutorialScreen.State.Waiting : Screen.CurrentState;
    // Syncing every emissive together on each change keeps their pulses in phase.
    if (currentState != newState)
    {
      // reset animations
      currentState = newState;
      SelectButton.Sync();
      DeselectButton.Sync();
      Rotate.Sync();
      ChangeSel.Sync();
      L1.Sync();
      L2.Sync();
      R1.Sync();
      R2.Sync();
    }

    // SelectButton pulses during SelectBomb, CutWire, PlacingNewBomb, SelectNewBombB and
    // PressButton; ChangeSel below uses the same set minus SelectBomb.
    if (currentState == ControlsTutorialScreen.State.SelectBomb || currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
    {
      SelectButton.Pulsing = true;
    } else {
      SelectButton.Pulsing = false;
    }

    if (currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
    {
      ChangeSel.Pulsing = true;
    } else {
      ChangeSel.Pulsing = false;
    }

    // The deselect button is the cue in the states that wait for a let-go or a move away from the
    // wires.
    if (currentState == ControlsTutorialScreen.State.SelectNewBombA || currentState == ControlsTutorialScreen.State.PressButtonDeselectWires || currentState == ControlsTutorialScreen.State.DeselectAndFinish)
    {
      DeselectButton.Pulsing = true;
    } else {
      DeselectButton.Pulsing = false;
    }

    if (currentState == ControlsTutorialScreen.State.Rotate)
    {
      Rotate.Pulsing = true;
    } else {
      Rotate.Pulsing = false;
    }

    // The four shoulder buttons pulse only in Inspect.
    if (currentState == ControlsTutorialScreen.State.Inspect)
    {
      L1.Pulsing = true;
      L2.Pulsing = true;
      R1.Pulsing = true;
      R2.Pulsing = true;
    } else {
      L1.Pulsing = false;
      L2.Pulsing = false;
      R1.Pulsing = false;
      R2.Pulsing = false;
    }
  }
}
