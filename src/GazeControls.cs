/*
 * Drives a gaze-and-touchpad scheme: GazeTracker picks what the player looks at, and touchpad taps
 * and back-button presses act on it. Awake subscribes to the touchpad events. Swipes do not rotate
 * the held object directly; they step targetTiltEulerAngles through fixed angle tables. Each
 * Update, while this is the active controller, HandleRotation eases the held object toward those
 * targets. Objects flagged RestrictRotation use narrower tables and spring back to centre.
 * ResetRotation clears the targets while the selectable manager rotates to focus.
 */
using UnityEngine;
using BombGame;
using Assets.Scripts.Settings;
using Assets.Scripts.Input;

public class GazeControls : AbstractControls
{

    public GazeTracker Tracker;
    public Crosshair Crosshair;

    protected SelectableManager selectableManager;
    protected Selectable currentSelectable;

    /// <summary>
    /// Target tilt that swipes set and HandleRotation eases toward. x is the vertical tilt; z is
    /// the horizontal angle, later added to origZSpin.
    /// </summary>
    protected Vector3 targetTiltEulerAngles;
    /// <summary>
    /// Spin offset added to the target z: 0 on the front face and 180 on the rear, set by
    /// ResetRotation.
    /// </summary>
    protected float origZSpin;

    /// <summary>
    /// Swipe stops for unrestricted objects. The outer vertical entries (±100) overshoot the inner
    /// ±90, and HandleRotation pulls them back.
    /// </summary>
    protected float[] horizontalEulerAngles = new float[] { -180, -90, 0, 90, 180 };
    protected float[] verticalEulerAngles = new float[] { -100, -90, 0, 90, 100 };
    protected float[] restrictedHorizontalEulerAngles = new float[] { -30, 0, 30 };
    protected float[] restrictedVerticalEulerAngles = new float[] { -45, 0, 45 };

    protected float rotateSpeed = 5.0f;
    protected float restrictedRotateSpeed = 10.0f;

    protected void Awake()
    {
        selectableManager = KTInputManager.Instance.SelectableManager;
        var touchpadControls = KTInputManager.Instance.TouchpadControls;
        touchpadControls.OnTapDown += Interact;
        touchpadControls.OnTapUp += InteractEnded;
        touchpadControls.OnBackShortPress += HandleBackButtonPress;
        touchpadControls.OnBackLongPressCharging += HandleBackButtonLongPressCharging;
        touchpadControls.OnBackLongPressChargeEnd += HandleBackButtonLongPressChargeEnd;

        touchpadControls.OnSwipeLeft += () => HandleSwipe(Direction.Left);
        touchpadControls.OnSwipeRight += () => HandleSwipe(Direction.Right);
        touchpadControls.OnSwipeDown += () => HandleSwipe(Direction.Down);
        touchpadControls.OnSwipeUp += () => HandleSwipe(Direction.Up);
    }

    protected void Update()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            // Target reset is repeated every frame while focusing, so swipes made during focus are
            // discarded.
            if (selectableManager.IsRotatingToFocus())
            {
                ResetRotation();
            }
            else
            {
                HandleRotation();
            }
        }
    }

    public virtual void Enable()
    {
        Crosshair.EnableCrosshairReticule();
        Tracker.gameObject.SetActive(true);
    }

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    protected void HandleRotation()
    {
        var currentTiltEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();

        // Shifts the current z by 360 so the lerp takes the short way round. For example, target
        // 170 with current -170 differs by 340, so current becomes 190 and the object eases 20
        // degrees instead of 340.
        if (targetTiltEulerAngles.z - currentTiltEulerAngles.z > 180)
            currentTiltEulerAngles.z += 360;

        if (targetTiltEulerAngles.z - currentTiltEulerAngles.z < -180)
            currentTiltEulerAngles.z -= 360;

        var tempXSpeed = rotateSpeed;
        var tempZSpeed = rotateSpeed;

        if (selectableManager != null && selectableManager.GetCurrentFloatingHoldable() != null && selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
        {
            // On restricted objects, once the object comes within 5 degrees of a swipe target, the
            // target is reset to 0. A swipe therefore tilts to ±30 or ±45 and then springs back to
            // centre.
            if (Mathf.Abs(targetTiltEulerAngles.z - currentTiltEulerAngles.z) < 5)
                targetTiltEulerAngles.z = 0;
            if (Mathf.Abs(targetTiltEulerAngles.x - currentTiltEulerAngles.x) < 5)
                targetTiltEulerAngles.x = 0;
            tempXSpeed = restrictedRotateSpeed;
            tempZSpeed = restrictedRotateSpeed;
        }

        // Temporary hard rotation restriction
        else
        {
            // Indices 1 and Length-2 hold -90 and 90. Past that range, x eases faster, and once
            // within 1 degree of the ±100 overshoot, the target drops back to ±90. This makes the
            // swipe to 100 bounce back to 90.
            if (verticalEulerAngles[1] - currentTiltEulerAngles.x > 0.01f || currentTiltEulerAngles.x - verticalEulerAngles[verticalEulerAngles.Length - 2] > 0.01f)
            {
                tempXSpeed = restrictedRotateSpeed;
                if (Mathf.Abs(verticalEulerAngles[0] - currentTiltEulerAngles.x) < 1)
                    targetTiltEulerAngles.x = verticalEulerAngles[1];
                if (Mathf.Abs(verticalEulerAngles[verticalEulerAngles.Length - 1] - currentTiltEulerAngles.x) < 1)
                    targetTiltEulerAngles.x = verticalEulerAngles[verticalEulerAngles.Length - 2];
            }
        }

        var nextTiltEulerAngles = new Vector3(targetTiltEulerAngles.x, 0, 0);

        currentTiltEulerAngles.x = Mathf.Lerp(currentTiltEulerAngles.x, nextTiltEulerAngles.x, tempXSpeed * Time.deltaTime);
        currentTiltEulerAngles.z = Mathf.Lerp(currentTiltEulerAngles.z, targetTiltEulerAngles.z, tempZSpeed * Time.deltaTime);

        selectableManager.SetHeldObjectTiltEulerAngles(currentTiltEulerAngles);

        selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * Quaternion.Euler(currentTiltEulerAngles));
        // Spin is set from the target rather than the eased value, so it changes in one step while
        // the tilt eases.
        selectableManager.SetZSpin(targetTiltEulerAngles.z + origZSpin);

        selectableManager.HandleFaceSelection();
    }

    public void Select(Selectable selectable)
    {
        // Selection is ignored when there is no root selectable. Switching selectables
        // unhighlights the old one first. Reselecting the same one does nothing.
        if (KTInputManager.Instance.RootSelectable != null)
        {
            if (selectable != currentSelectable)
            {
                if (currentSelectable != null)
                    currentSelectable.SetHighlight(false);
                currentSelectable = selectable;
                currentSelectable.HandleSelect(true);
            }
        }
    }

    public void Deselect()
    {
        if (currentSelectable != null)
        {
            currentSelectable.SetHighlight(false);
            currentSelectable = null;
        }
    }

    public void Interact()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            if (KTInputManager.Instance.RootSelectable != null)
            {
                if (currentSelectable != null)
                {
                    // Passes the gazed selectable to the input manager before clearing the
                    // tracker, because ClearSelection runs Deselect, which nulls
                    // currentSelectable.
                    KTInputManager.Instance.Select(currentSelectable);
                    Tracker.ClearSelection();
                    KTInputManager.Instance.SelectableManager.HandleInteract();
                }
            }
        }
    }

    public virtual void InteractEnded()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Selectable current = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            if(current != null)
            {
                current.OnInteractEnded();
            }
        } else
        {
            // A tap release while another controller is active hands control to gaze and makes the
            // InControl active device current.
            KTInputManager.Instance.SetControlType(ControlType.Gaze, false);
            KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
        }
    }

    public void HandleBackButtonPress()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Tracker.ClearSelection();
            selectableManager.HandleCancel();
        }
    }

    public void HandleBackButtonLongPressCharging(float percentage)
    {
        // The crosshair shows a timer filled to the long-press charge percentage, and fades out
        // when charging ends.
        Crosshair.SwitchRenderMode(global::Crosshair.CrosshairModeEnum.Timer);
        Crosshair.UpdateCursorTimer(percentage);
    }

    public void HandleBackButtonLongPressChargeEnd()
    {
        Crosshair.SwitchRenderMode(global::Crosshair.CrosshairModeEnum.FadeOut);
    }

    /// <summary>
    /// Moves the tilt target one step along the angle tables in the swiped direction. The step is
    /// taken from the current target, not the current angle. Full tables apply only when a floating
    /// holdable exists and is unrestricted; otherwise the restricted tables apply.
    /// </summary>
    public void HandleSwipe(Direction direction)
    {
        float[] testAngleX;
        float[] testAngleY;

        if (selectableManager.GetCurrentFloatingHoldable() && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
        {
            testAngleX = horizontalEulerAngles;
            testAngleY = verticalEulerAngles;
        }
        else
        {
            testAngleX = restrictedHorizontalEulerAngles;
            testAngleY = restrictedVerticalEulerAngles;
        }

        var startEulerAngles = new Vector3(targetTiltEulerAngles.x, targetTiltEulerAngles.y, targetTiltEulerAngles.z);
        // On the back face vertical swipes are mirrored to match the flipped view; inverted tilt
        // mirrors them too, and the two together cancel out.
        if (selectableManager.StartedOnBackFace() != PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls)
        {
            if (direction == Direction.Up)
                direction = Direction.Down;
            else if (direction == Direction.Down) direction =  Direction.Up;
        }

        switch (direction)
        {
            // rotation direction is reversed depending on its precedent rotation (from -180 to 180, not from 180 to -180
            case Direction.Left:
                // Walks the table upward and takes the entry just below the first one at or above
                // the start. For example, with the full table and start 0, the loop passes -180
                // and -90, stops at 0, and targets -90. If the start is at or below the first
                // entry, the target is that first entry, so restricted swipes stop at -30.
                var xAngle = testAngleX[0];
                for (int i = 0; i < testAngleX.Length; i++)
                {
                    // On an unrestricted object, a start of -180 is treated as 180, so a further
                    // left swipe continues to 90 instead of stopping.
                    if (startEulerAngles.z <= -180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
                        startEulerAngles.z += 360;
                    if (startEulerAngles.z <= testAngleX[i])
                    {
                        targetTiltEulerAngles.z = xAngle;
                        break;
                    }
                    xAngle = testAngleX[i];
                }
                break;

            case Direction.Right:
                xAngle = testAngleX[testAngleX.Length - 1];
                for (int i = testAngleX.Length - 1; i >= 0; i--)
                {
                    if (startEulerAngles.z >= 180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
                        startEulerAngles.z -= 360;
                    if (startEulerAngles.z >= testAngleX[i])
                    {
                        targetTiltEulerAngles.z = xAngle;
                        break;
                    }
                    xAngle = testAngleX[i];
                }
                break;

            case Direction.Up:
                // Walks down from the top and takes the entry just above the first one at or below
                // the start. For example, start 0 targets 90, and start 90 targets the 100
                // overshoot.
                var yAngle = testAngleY[testAngleY.Length - 1];
                for (int j = testAngleY.Length - 1; j >= 0; j--)
                {
                    if (startEulerAngles.x >= testAngleY[j])
                    {
                        targetTiltEulerAngles.x = yAngle;
                        break;
                    }
                    yAngle = testAngleY[j];
                }
                break;

            case Direction.Down:
                yAngle = testAngleY[0];
                for (int j = 0; j < testAngleY.Length; j++)
                {
                    if (startEulerAngles.x <= testAngleY[j])
                    {
                        targetTiltEulerAngles.x = yAngle;
                        break;
                    }
                    yAngle = testAngleY[j];
                }
                break;

            // Any other direction leaves the target unchanged.
            default:
                return;
        }
    }

    public override void ResetRotation()
    {
        targetTiltEulerAngles = new Vector3(0, 0, 0);
        origZSpin = 0;
        // Account for the back face being on the other side...
        if (selectableManager.GetActiveFace() == FaceEnum.Rear)
            origZSpin = 180;
    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        // Floating holdables are pushed back unless the current one restricts rotation.
        return (selectableManager == null || selectableManager.GetCurrentFloatingHoldable() == null || !selectableManager.GetCurrentFloatingHoldable().RestrictRotation);
    }

    public override bool HighlightOnInteraction()
    {
        return false;
    }

}
