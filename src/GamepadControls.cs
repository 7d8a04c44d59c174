/*
 * Turns gamepad input into bomb-handling actions while this component is the active controller.
 * Start binds the sticks, face buttons, triggers and bumpers to a DefuserActions set. Each frame,
 * Update then drives, in order: camera glance, inspect rotation, held-object spin and tilt, face
 * selection, directional selection changes, analog input to the current selectable, and select or
 * cancel presses. Rumble requests from Vibrate or AddInteractionPunch are kept as a remaining
 * duration and an intensity. HandleVibrate, called first in every Update, counts that duration
 * down and sends an intensity to the current device only when the value changes. While another
 * controller is active, an Action1 or Action2 press switches the control type back to the gamepad.
 */
using log4net;
using UnityEngine;
using BombGame;
using Assets.Scripts.Input;
using Assets.Scripts.Settings;
using Assets.Scripts.Platform;

public class GamepadControls : AbstractControls
{

    protected static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// Degrees of spin per frame at full stick deflection, scaled to 60 frames per second in
    /// HandleFreeHorizontalSnapVerticalRotation.
    /// </summary>
    public float RotateSpeed = 9.0f;
    /// <summary>
    /// Lerp factor per second for easing the held object's tilt toward the stick target. At 60
    /// frames per second, 12 * 0.0167 ≈ 0.2 of the remaining gap is covered each frame.
    /// </summary>
    public float TiltSpeed = 12.0f;
    /// <summary>
    /// Full vertical stick deflection maps to this tilt in degrees. It is also the hard clamp
    /// applied to the tilt.
    /// </summary>
    public float TiltLimitDegrees = 95f;
    public float SnapBackTiltSpeed = 6.0f;
    public float BaseViewRotateSpeed = 5f;

    /// <summary>
    /// Seconds with no button held on the current device before an Action1 press on a different
    /// device may take over.
    /// </summary>
    protected const float MIN_TIME_BETWEEN_DEVICE_SWITCH = 0.5f;
    protected bool initialized = false;
    protected bool isButtonHeld = false;
    protected bool inspecting;
    protected float inspectSnapTimer;
    /// <summary>
    /// Seconds the inspect rotation takes to ease back to identity after the inspect toggle is
    /// released.
    /// </summary>
    protected float inspectSnapTimerDuration = 1f;
    protected float horizontalViewRotValue = 0.0f;
    protected float verticalViewRotValue = 0.0f;
    protected Quaternion startInspectRotation = Quaternion.identity;
    protected InteractiveObject currentMouseInteractiveObject;
    protected Direction currentDirection;
    /// <summary>
    /// Seconds of rumble left. HandleVibrate subtracts frame time every frame, so it can go
    /// negative; only a positive value keeps rumble running.
    /// </summary>
    protected float vibrateDuration = 0.0f;
    /// <summary>
    /// Last intensity sent to the device. HandleVibrate compares against it so the same value is
    /// not re-sent every frame.
    /// </summary>
    protected float lastSentVibrateIntensity = 0.0f;
    protected float vibrateIntensity = 0.0f;
    /// <summary>
    /// Guards StopVibrate so the zero-intensity call reaches the device once per stop, not every
    /// idle frame.
    /// </summary>
    protected bool isVibrationStopped = false;

    protected SelectableManager selectableManager;
    protected KTInputManager inputManager;
    protected DefuserActions actions;
    protected float timeSinceLastButtonPress;

    public bool Initialized
    {
        // False until Start has finished creating the actions and their bindings.
        get { return initialized; }
    }

    private void Start()
    {
        currentDirection = Direction.None;
        isButtonHeld = false;
        selectableManager = KTInputManager.Instance.SelectableManager;
        inputManager = KTInputManager.Instance;

        actions = new DefuserActions();

        // Direction actions each take both the D-pad and the left stick, so either one produces
        // the ChangeSelection vector read in Update.
        actions.ChangeSelectionLeft.AddDefaultBinding((InControl.InputControlType.DPadLeft));
        actions.ChangeSelectionLeft.AddDefaultBinding((InControl.InputControlType.LeftStickLeft));
        actions.ChangeSelectionUp.AddDefaultBinding((InControl.InputControlType.DPadUp));
        actions.ChangeSelectionUp.AddDefaultBinding((InControl.InputControlType.LeftStickUp));
        actions.ChangeSelectionRight.AddDefaultBinding((InControl.InputControlType.DPadRight));
        actions.ChangeSelectionRight.AddDefaultBinding((InControl.InputControlType.LeftStickRight));
        actions.ChangeSelectionDown.AddDefaultBinding((InControl.InputControlType.DPadDown));
        actions.ChangeSelectionDown.AddDefaultBinding((InControl.InputControlType.LeftStickDown));

        actions.RotateLeft.AddDefaultBinding((InControl.InputControlType.RightStickLeft));
        actions.RotateUp.AddDefaultBinding((InControl.InputControlType.RightStickUp));
        actions.RotateRight.AddDefaultBinding((InControl.InputControlType.RightStickRight));
        actions.RotateDown.AddDefaultBinding((InControl.InputControlType.RightStickDown));

        actions.Select.AddDefaultBinding((InControl.InputControlType.Action1));
        actions.Deselect.AddDefaultBinding((InControl.InputControlType.Action2));

        // Triggers and bumpers drive inspect rotation where the platform supports it, and camera
        // glance otherwise. Only one of the two toggles gets these default bindings.
        if (AbstractPlatformUtil.Instance.IsInspectRotationSupported())
        {
            actions.InspectToggle.AddDefaultBinding(InControl.InputControlType.LeftTrigger);
            actions.InspectToggle.AddDefaultBinding(InControl.InputControlType.RightTrigger);
            actions.InspectToggle.AddDefaultBinding(InControl.InputControlType.LeftBumper);
            actions.InspectToggle.AddDefaultBinding(InControl.InputControlType.RightBumper);
        }
        else
        {
            actions.LookAroundToggle.AddDefaultBinding(InControl.InputControlType.LeftTrigger);
            actions.LookAroundToggle.AddDefaultBinding(InControl.InputControlType.RightTrigger);
            actions.LookAroundToggle.AddDefaultBinding(InControl.InputControlType.LeftBumper);
            actions.LookAroundToggle.AddDefaultBinding(InControl.InputControlType.RightBumper);
        }

        // The action set is pinned to a device only when a real one is current. InputDevice.Null
        // stands for no device.
        if (KTInputManager.CurrentDevice != null &&
            KTInputManager.CurrentDevice != InControl.InputDevice.Null)
        {
            SetDevice(KTInputManager.CurrentDevice);
        }

        initialized = true;
    }

    public void SetDevice(InControl.InputDevice device)
    {
        // Rebinds the action set to the given device so only that device's input is read.
        actions.Device = device;
    }

    private void Update()
    {
        // Runs before the active-controller check, so rumble still counts down and stops after
        // another controller takes over.
        HandleVibrate();

        if (inputManager.IsActiveController(this))
        {
            // Try to check to see if we should switch back to controller....
            // Sometimes weird hangups can occur where the last device used was previously the mouse. 
            // This call can cause it to switch back to the controller.
            // Only active on Not VR platforms and when the time since last button press is larger than our min time for device switch.
            if (!AbstractPlatformUtil.Instance.IsVRMode() &&
                InControl.InputManager.ActiveDevice != KTInputManager.CurrentDevice &&
                timeSinceLastButtonPress > MIN_TIME_BETWEEN_DEVICE_SWITCH && 
                InControl.InputManager.ActiveDevice.Action1.WasPressed)
            {
                logger.Debug("Current device changed by Action1 press on a device that is not the current device!");

                // Capture the active device and switch it to our new current device... this shouldn't usually happen
                KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
                timeSinceLastButtonPress = 0;

                // Return now to skip any other changes to the orientation this frame.
                return;
            }

            // When look-around is held, HandleViewRotation receives stick input and the right
            // stick is withheld from object rotation. Otherwise the view only recenters.
            bool lookAround = false;
            if (SceneManager.Instance != null && SceneManager.Instance.PlayerController.CameraRig.SupportsCameraGlance())
            {
                lookAround = actions.LookAroundToggle.IsPressed;
                HandleViewRotation(!lookAround);
            }


            HandleInspectRotation();
            var rightStickHorizontal = actions.Rotate.X;
            var rightStickVertical = actions.Rotate.Y;
            // Stick rotation is skipped while the selectable manager is rotating to focus, so the
            // two do not fight over the held object.
            if (!selectableManager.IsRotatingToFocus())
            {
                var inspectHorizontal = lookAround ? 0.0f : rightStickHorizontal;
                var inspectVertical = lookAround ? 0.0f : rightStickVertical;
                HandleFreeHorizontalSnapVerticalRotation(inspectHorizontal, inspectVertical);
            }
            selectableManager.HandleFaceSelection();

            // Changing selection
            var leftStickVertical = actions.ChangeSelection.Y;
            var leftStickHorizontal = actions.ChangeSelection.X;

            // Selection moves only when the stick or D-pad enters a new direction. Holding a
            // direction does not repeat the move, because currentDirection already matches.
            // Returning to Direction.None re-arms it.
            var dir = InputUtil.GetDirection(leftStickVertical, leftStickHorizontal);
            if (dir != currentDirection && dir != Direction.None)
            {
                selectableManager.HandleDirectionChange(dir, true);
                logger.DebugFormat("Selecting based on direction input (dir: {0}, curDir: {1})", dir, currentDirection);
            }

            // Pass analog stick input to selectable
            if (KTInputManager.Instance.GetCurrentSelectable() != null)
            {
                inputManager.GetCurrentSelectable().HandleAnalog(leftStickHorizontal, leftStickVertical);
            }
            currentDirection = dir;

            // Pressing buttons
            if (actions.Select.WasPressed)
            {
                // isButtonHeld feeds the spin clamp in HandleFreeHorizontalSnapVerticalRotation. A
                // cancel press also clears it.
                isButtonHeld = true;
                selectableManager.HandleInteract();
            }

            if (actions.Select.WasReleased)
            {
                isButtonHeld = false;
                if (inputManager.GetCurrentSelectable() != null)
                {
                    inputManager.GetCurrentSelectable().OnInteractEnded();
                }
            }

            if (actions.Deselect.WasPressed)
            {
                isButtonHeld = false;
                selectableManager.HandleCancel();
            }

            // Track last button press time so we can filter it a bit...
            if(KTInputManager.CurrentDevice.AnyButton.IsPressed)
            {
                timeSinceLastButtonPress = 0;
            }
            else
            {
                timeSinceLastButtonPress += Time.deltaTime;
            }

        }
        // Not the active controller
        else if (InControl.InputManager.ActiveDevice.Action1.WasPressed || InControl.InputManager.ActiveDevice.Action2.WasPressed)
        {
            KTInputManager.Instance.SetControlType(ControlType.Gamepad, false);
            KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
        }
    }

    /// <summary>
    /// Applies trigger-held inspect rotation to the selectable manager's inspect transform, and
    /// eases it back to identity once released.
    /// </summary>
    private void HandleInspectRotation()
    {
        if (SceneManager.Instance != null)
        {

            var playerController = SceneManager.Instance.PlayerController;
            var controlsInspectTransform = selectableManager.ControlsInspectTransform;
            if (actions.InspectToggle.WasPressed)
            {
                inspecting = true;
                // Stores the offset so that at the moment of pressing, InspectRotation *
                // Inverse(start) equals Inverse(Inverse(local)) = local. Because of this, the
                // transform does not jump when inspect begins; only later changes in
                // InspectRotation move it.
                startInspectRotation = Quaternion.Inverse(controlsInspectTransform.localRotation) * playerController.InspectRotation;
                inspectSnapTimer = 0;
            }
            if (actions.InspectToggle.IsPressed && inspecting)
            {
                var inspectRotation = playerController.InspectRotation * Quaternion.Inverse(startInspectRotation);
                controlsInspectTransform.localRotation = inspectRotation;
            }
            else
            {
                inspecting = false;
                // The lerp fraction grows from 0 to 1 as the timer runs toward
                // inspectSnapTimerDuration, so the transform reaches identity after about one
                // second. The timer reset on the next press re-arms this.
                if (inspectSnapTimer < inspectSnapTimerDuration)
                {
                    inspectSnapTimer += Time.deltaTime;
                    controlsInspectTransform.localRotation = Quaternion.Lerp(controlsInspectTransform.localRotation, Quaternion.identity, inspectSnapTimer / inspectSnapTimerDuration);
                }
            }
        }
    }

    /// <summary>
    /// Sets the held object's tilt from the vertical stick as an absolute target and its spin from
    /// the horizontal stick as a rate. It then writes the tilt, spin and combined control rotation
    /// back to the selectable manager.
    /// </summary>
    private void HandleFreeHorizontalSnapVerticalRotation(float rightStickHorizontal, float rightStickVertical)
    {
        // Tilt target is proportional to stick position, for example 0.5 * 95 = 47.5 degrees.
        // Inverted tilt flips the sign, and starting on the back face flips it again.
        var targetTiltEulerAngleX = rightStickVertical * TiltLimitDegrees * (PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls ? -1 : 1);
        var targetTiltEulerAngleXForBackFace = targetTiltEulerAngleX * (selectableManager.StartedOnBackFace() ? -1 : 1);

        var currentTiltEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();
        currentTiltEulerAngles.x = Mathf.Lerp(currentTiltEulerAngles.x, targetTiltEulerAngleXForBackFace, TiltSpeed * Time.deltaTime);

        // Multiplying by Time.deltaTime * 60 makes RotateSpeed degrees per frame at 60 frames per
        // second. A full stick gives 9 degrees per frame at that rate, independent of the actual
        // frame rate.
        var deltaZ = rightStickHorizontal * RotateSpeed * Time.deltaTime * 60.0f;

        // Clamp turning so it doesn't rotate around past the very back (We want sitting at the back to always be drawn on top!)
        var origZSpin = selectableManager.GetZSpin();
        var targetZSpin = origZSpin - deltaZ;
        // Wraps the spin into 0 to 360. For example, origZSpin 5 with deltaZ 9 gives -4, which
        // becomes 356.
        if (targetZSpin > 360)
            targetZSpin -= 360;
        else if (targetZSpin < 0)
            targetZSpin += 360;

        // While select is held on the front face, spin is confined to 290–360 or 0–70. Values
        // between 100 and 270 are not clamped. On any other face, spin is confined to 110–250.
        if (isButtonHeld)
        {
            if (selectableManager.GetActiveFace() == FaceEnum.Front)
            {
                if (targetZSpin > 270)
                    targetZSpin = Mathf.Clamp(targetZSpin, 290, 360);
                else if (targetZSpin < 100)
                    targetZSpin = Mathf.Clamp(targetZSpin, 0, 70);
            }
            else
                targetZSpin = Mathf.Clamp(targetZSpin, 110, 250);
        }
        selectableManager.SetZSpin(targetZSpin);

        currentTiltEulerAngles.x = Mathf.Clamp(currentTiltEulerAngles.x, -TiltLimitDegrees, TiltLimitDegrees);

        // After clamping, make sure currentTiltEulerAngles aren't screwed up around so that they would try to rotate further around to meet its clamped limits.
        currentTiltEulerAngles.z = currentTiltEulerAngles.z - (origZSpin - targetZSpin);
        selectableManager.SetHeldObjectTiltEulerAngles(currentTiltEulerAngles);

        var controlRotation = Quaternion.Euler(currentTiltEulerAngles);
        // The final rotation is the base held-object rotation with the tilt applied on top in its
        // local frame.
        selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * controlRotation);
    }

    /// <summary>
    /// Feeds the right stick through CameraGlance.CalculateAxis into the camera. With onlyRecenter
    /// true, zero input is fed, so the values change only as CalculateAxis handles no input.
    /// </summary>
    protected void HandleViewRotation(bool onlyRecenter)
    {
        if (SceneManager.Instance != null)
        {
            var rightStickHorizontal = !onlyRecenter ? actions.Rotate.X : 0.0f;
            // Vertical is negated before accumulation, so stick up produces a negative vertical
            // view value.
            var rightStickVertical = !onlyRecenter ? actions.Rotate.Y * -1 : 0.0f;

            horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, rightStickHorizontal, BaseViewRotateSpeed);
            verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, rightStickVertical, BaseViewRotateSpeed);

            SceneManager.Instance.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
        }
    }


    /// <summary>
    /// Punches the floating holdable, if there is one, with an amplitude of 5 times the modifier.
    /// It always requests rumble as well, for a fifth of the punch duration at five times the
    /// modifier. With the defaults, that is 0.15 seconds at intensity 5.
    /// </summary>
    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitudeModifier = 1, float punchDuration = 0.75f, float punchOscillationPeriod = 0.30f)
    {
        if (selectableManager.GetCurrentFloatingHoldable() != null)
        {
            float towardsHandAmplitude = 5f;
            float modifiedAmplitude = towardsHandAmplitude * punchAmplitudeModifier;
            selectableManager.GetCurrentFloatingHoldable().AddInteractionPunch(pointOfContact, modifiedAmplitude, punchDuration, punchOscillationPeriod);
        }
        Vibrate(punchDuration / 5f, punchAmplitudeModifier * 5f);
    }


    public void Vibrate(float duration, float intensity)
    {
        // A longer request replaces the remaining duration. A shorter one leaves the remaining
        // time as it is.
        if (duration > vibrateDuration)
        {
            vibrateDuration = duration;
            vibrateIntensity = intensity;
        }
        else if (vibrateIntensity < intensity)
        {
            vibrateIntensity = intensity;
        }
        vibrateIntensity = intensity;
    }

    public void StopVibrate()
    {
        if (!isVibrationStopped)
        {
            vibrateDuration = 0.0f;
            KTInputManager.CurrentDevice.Vibrate(0.0f);
            isVibrationStopped = true;
        }
    }

    public void HandleVibrate()
    {
        // Counts down every frame, whatever the control type.
        vibrateDuration -= Time.deltaTime;

        if (KTInputManager.Instance.CurrentControlType == ControlType.Gamepad && vibrateDuration > 0.0f)
        {
            // With rumble disabled, nothing is sent, but the duration still runs out and reaches
            // the stop branch.
            if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled && lastSentVibrateIntensity != vibrateIntensity)
            {
                KTInputManager.CurrentDevice.Vibrate(vibrateIntensity);
                isVibrationStopped = false;
                lastSentVibrateIntensity = vibrateIntensity;
            }
        }
        else
        {
            // Stops rumble whenever the gamepad is not the control type or time has run out.
            // Clearing lastSentVibrateIntensity makes the next request send its intensity even if
            // it matches the previous one.
            StopVibrate();
            lastSentVibrateIntensity = 0.0f;
        }
    }

    public override void ResetRotation()
    {
        // Gamepad rotations persist between turns.
    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        // Gamepad controls always push floating holdables back from the camera and highlight on
        // interaction.
        return true;
    }

    public override bool HighlightOnInteraction()
    {
        return true;
    }
}
