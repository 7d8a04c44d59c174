/*
 * Turns mouse input into hover selection, held-object rotation and camera glancing, but only while
 * this controller is the active one. Each Update raycasts the cursor onto layer 11 to highlight a
 * Selectable under the root, drives MouseRotation through the SelectableManager for right-drag or
 * scroll rotation, and lets HandleViewRotation fill the NonVRHUD edge values and rotate the
 * camera. The HUD values are zeroed at the start of Update and rewritten later in the same frame,
 * so the HUD's LateUpdate sees this frame's state. A short right click, or Left Control with a
 * left click, also counts as a back press.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

public class MouseControls : AbstractControls 
{
    #region static
    protected static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// Fraction of screen height used as the edge band width on all four sides; at a height of 1000
    /// px the band is 38 px wide. The glance arrow and bar HUD objects scale from it too.
    /// </summary>
    public static readonly float SCREEN_BOUNDARY_PERCENT = .038f;
    
    /// <summary>
    /// Seconds that scroll-driven rotation keeps running after the last scroll event; Update resets
    /// lastScrollTime to this value and counts it down.
    /// </summary>
    public static readonly float TOUCHPAD_SCROLL_TIMEOUT = .5f;

    /// <summary>
    /// True when the cursor lies inside the edge band of any side. The width comes from the screen
    /// height for both axes, so on a 1920x1080 screen the band is about 41 px on the left and right
    /// as well.
    /// </summary>
    public bool IsOnEdge
    {
        get
        {
            float boundaryWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;
            if (Input.mousePosition.x < boundaryWidth)
                return true;
            if (Input.mousePosition.x > Screen.width - boundaryWidth)
                return true;
            if (Input.mousePosition.y < boundaryWidth)
                return true;
            if (Input.mousePosition.y > Screen.height - boundaryWidth)
                return true;

            return false;
        }
    }
    #endregion

    #region Configuration
    /// <summary>
    /// Held-object pitch is clamped to plus or minus this value, and ShouldTouchStick measures its
    /// distance from the same limits.
    /// </summary>
    [Tooltip("Pitch rotation limit")]
    public float TiltLimitDegrees = 95f;
    /// <summary>
    /// Passed to CameraGlance.CalculateAxis as the speed for both view axes.
    /// </summary>
    public float BaseViewRotateSpeed = 5;

    [Tooltip("Larger value will cause the held object to rotate more with a given mouse movement.")]
    public float RotateAmountModifier;
    [Tooltip(
        "Smaller value will slow down the smoothing tween. Higher value will reduce the smoothing amount by making it tween faster.")]
    public float RotateSmoothingSpeed;

    protected float verticalRotScaleFactor = 2f;
    #endregion

    #region Child objects
    /// <summary>
    /// Display for mouse cursor
    /// </summary>
    public MouseCursor Cursor;

    /// <summary>
    /// HUD that displays screen edge arrows
    /// </summary>
    public NonVRHUD NonVRHUDPrefab;
    #endregion

    #region Variables
    protected SelectableManager selectableManager;
    protected Selectable currentSelectable;
    /// <summary>
    /// Set while a left-click interaction is in progress; HandleMouseRotation limits yaw only while
    /// it is true.
    /// </summary>
    protected bool isButtonHeld;
    /// <summary>
    /// Pixels per axis that a rotation press may drag and still count as a back press.
    /// </summary>
    protected const float MaxRightClickHeldDelta = 30f;
    /// <summary>
    /// Seconds the rotation button has been held; reset to zero on release.
    /// </summary>
    protected float rightButtonHoldTime;
    protected bool rightButtonHeld;
    /// <summary>
    /// Mouse position from the previous frame, refreshed only while the rotation button is held.
    /// </summary>
    private Vector3 lastMousePosition;
    protected NonVRHUD nonVRHUD;
    /// <summary>
    /// True while the user glances with the camera after a left click in the edge band; hover
    /// selection is suppressed during this time.
    /// </summary>
    protected bool viewRotMode;

    /// <summary>
    /// Camera rotation amounts carried between frames and fed back into CameraGlance.CalculateAxis.
    /// </summary>
    protected float horizontalViewRotValue;
    protected float verticalViewRotValue;
    /// <summary>
    /// Total mouse movement in pixels since the rotation button went down, used to tell a click
    /// from a drag.
    /// </summary>
    protected Vector2 currentRightClickHeldDelta;
    protected bool isEnabled;
    protected bool hasFocus;
    protected float lastMouseDeltaX;
    protected float lastMouseDeltaY;

    protected int lastScreenWidth;
    protected int lastScreenHeight;

    /// <summary>
    /// Remaining seconds of scroll rotation; while it is above zero, Update keeps calling the
    /// rotation handler in scroll mode.
    /// </summary>
    protected float lastScrollTime = 0;

    protected MouseRotation mouseRotation;
    #endregion

    #region Lair core

    /// <summary>
    /// Caches the selection manager and creates the edge HUD. The HUD survives scene loads and is
    /// destroyed only in OnDestroy. KTInputManager.Instance must already exist when this runs.
    /// </summary>
    protected void Awake()
    {
        selectableManager = KTInputManager.Instance.SelectableManager;
        rightButtonHeld = false;
        isButtonHeld = false;
        mouseRotation = new MouseRotation(this);
        nonVRHUD = Instantiate(NonVRHUDPrefab, Vector3.zero, Quaternion.identity) as NonVRHUD;
        nonVRHUD.transform.localScale = Vector3.one;
        DontDestroyOnLoad(nonVRHUD.gameObject);

        hasFocus = false;
    }

    /// <summary>
    /// Degrees from either pitch limit within which the held object keeps its tilt instead of
    /// settling back.
    /// </summary>
    protected const float TouchStickyAngle = 25f;

    protected void Update()
    {
        // Clear all edge indicators; HandleViewRotation sets the ones that apply later in this
        // frame.
        nonVRHUD.BottomBarValue = 0f;
        nonVRHUD.TopBarValue = 0f;
        nonVRHUD.LeftBarValue = 0f;
        nonVRHUD.RightBarValue = 0f;
        nonVRHUD.BottomArrowValue = 0f;
        nonVRHUD.TopArrowValue = 0f;
        nonVRHUD.LeftArrowValue = 0f;
        nonVRHUD.RightArrowValue = 0f;
        
        // Only the active controller reads input. Otherwise, a mouse button release makes the
        // mouse the control type.
        if (KTInputManager.Instance.IsActiveController(this))
        {
            // Movement since lastMousePosition. It is only meaningful while the rotation button is
            // held, because that is the only time lastMousePosition is refreshed.
            float horizontalInput = Input.mousePosition.x - lastMousePosition.x;
            float verticalInput = Input.mousePosition.y - lastMousePosition.y;

            // grab mouse input and eval it
            
        
            Ray ray = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction);

            // Raycast only against layer 11, up to 1000 units away.
            int mask = 1 << 11;
            RaycastHit hit;
            bool hitSomething = Physics.Raycast(ray, out hit, 1000, mask);

            // Don't select stuff with the cursor while viewing a holdable
            if (hitSomething)
            {
                // An occluder in front of the cursor blocks selection.
                CrosshairOccluder occluder = hit.collider.GetComponent<CrosshairOccluder>();
                if (occluder != null)
                {
                    hitSomething = false;
                }
            }

            bool selectionHit = false;
            // No hover selection while the cursor is in the edge band or the camera is glancing.
            if (!IsOnEdge && !viewRotMode)
            {
                if (hitSomething && hit.collider.gameObject.GetComponent<SelectableArea>() != null &&
                    hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                {
                    Selectable newSelectable = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;
                    Selectable thisSelectable = newSelectable;
                    bool isChild = false;
                    
                    // Walk up the Parent chain so that only selectables under the current root are
                    // selected. The walk stops at null or at a node that is its own parent.
                    do
                    {
                        if (thisSelectable == KTInputManager.Instance.RootSelectable)
                        {
                            isChild = true;
                        }
                        thisSelectable = thisSelectable.Parent;
                    } while (thisSelectable != null && thisSelectable != thisSelectable.Parent);
                    
                    if (isChild)
                    {
                        selectionHit = true;
                        Select(newSelectable);
                    }
                }
            }

            // Every other case, including hits on non-selectable colliders, clears the hover.
            if (!selectionHit)
            {
                Deselect();
            }

            if (!selectableManager.IsRotatingToFocus())
            {
                // Rotate while the button is held, or for up to TOUCHPAD_SCROLL_TIMEOUT after a
                // scroll, using the scroll delta as input.
                if (rightButtonHeld || lastScrollTime > 0)
                {
                    HandleMouseRotation(true, rightButtonHeld);
                    if (rightButtonHeld)
                    {
                        // Drag is added only on frames after the press, because lastMousePosition
                        // is first set on the press frame further down.
                        currentRightClickHeldDelta.x += horizontalInput;
                        currentRightClickHeldDelta.y += verticalInput;
                    }
                }
                else if (!rightButtonHeld && !ShouldTouchStick())
                {
                    // Settle toward neutral pitch. This whole branch is skipped while
                    // ShouldTouchStick holds, so a steep tilt stays where it is.
                    mouseRotation.StopMouseRotation(selectableManager.GetZSpin());
                    HandleMouseRotation(false, rightButtonHeld);
                }
            }

            selectableManager.HandleFaceSelection();
            HandleViewRotation(rightButtonHeld);

            // Left Control turns a left click into a rotation press instead of an interaction.
            bool rightBraceHeld = Input.GetKey(KeyCode.LeftControl);

            if (Input.GetMouseButtonDown(0) && !rightBraceHeld)
            {
                Interact();
            }
            // InteractEnded runs on every left release, whether or not Control was held.
            if (Input.GetMouseButtonUp(0))
            {
                InteractEnded();
            }

            bool ctrlLeftClickDown = Input.GetMouseButtonDown(0) && rightBraceHeld != false;

            // The right button, or Control with the left button, starts rotation from the held
            // object's current yaw and pitch.
            if (Input.GetMouseButtonDown(1) || ctrlLeftClickDown)
            {
                rightButtonHeld = true;
                mouseRotation.StartMouseRotation(
                    selectableManager.GetZSpin(),
                    selectableManager.GetHeldObjectTiltEulerAngles().x);
            }

            if (rightButtonHeld)
            {
                // This runs after the delta was added above, so next frame's delta covers exactly
                // one frame of movement.
                lastMousePosition = Input.mousePosition;
                rightButtonHoldTime += Time.deltaTime;
            }

            // Any scroll restarts the window. The countdown can go below zero, which the check
            // above treats as inactive.
            if (Input.mouseScrollDelta.magnitude > 0)
            {
                lastScrollTime = TOUCHPAD_SCROLL_TIMEOUT;
            }

            lastScrollTime -= Time.deltaTime;

            // Rotation ends on a right release, a left release with Control held, or a Control
            // release while the left button is still down.
            if (Input.GetMouseButtonUp(1) ||
                (Input.GetMouseButtonUp(0) && rightBraceHeld != false) ||
                (Input.GetKeyUp(KeyCode.LeftControl) && Input.GetMouseButton(0)))
            {
                mouseRotation.StopMouseRotation(selectableManager.GetZSpin());
            
                // A short click counts as back. For example, a 0.2 s hold with drag (10, -5) calls
                // HandleBackButtonPress, while a 40 px drag or a 0.4 s hold does not.
                if (rightButtonHoldTime < 0.3f && 
                    Mathf.Abs(currentRightClickHeldDelta.x) < MaxRightClickHeldDelta && 
                    Mathf.Abs(currentRightClickHeldDelta.y) < MaxRightClickHeldDelta)
                {
                    HandleBackButtonPress();
                }

                rightButtonHeld = false;
                rightButtonHoldTime = 0f;
                currentRightClickHeldDelta = Vector2.zero;
            }

            UpdateCursorLock();
        }
        else
        {
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                KTInputManager.Instance.SetControlType(ControlType.Mouse, false);
            }
        }
    }

    /// <summary>
    /// Shows the cursor and locks it to the window when the application has focus.
    /// </summary>
    public void Enable()
    {
        isEnabled = true;
        Cursor.EnableCursor();
        if (hasFocus)
        {
            LockCursorToWindow();
        }
    }

    protected void OnEnable()
    {
        InitializeFocus();
        if (isEnabled && hasFocus)
        {
            LockCursorToWindow();
        }
    }

    protected void InitializeFocus()
    {
    }

    public void LockCursorToWindow()
    {
        // NOOP
    }

    protected void UpdateCursorLock()
    {
        // NOOP
    }

    public void FreeCursor()
    {
        // NOOP
    }

    public void Disable()
    {
        isEnabled = false;
        Cursor.DisableCursor();
        FreeCursor();
    }

    protected void OnDisable()
    {
        FreeCursor();
        hasFocus = false;
    }

    /// <summary>
    /// Unity focus callback. It tracks focus so that Enable and OnEnable know whether to lock the
    /// cursor, and it frees the cursor when focus is lost.
    /// </summary>
    public void OnApplicationFocus(bool gainedFocus)
    {
        if (gainedFocus)
        {
            hasFocus = true;
            if (isEnabled)
            {
                LockCursorToWindow();
            }
        }
        else
        {
            hasFocus = false;
            FreeCursor();
        }
    }

    /// <summary>
    /// Destroys the HUD created in Awake, which DontDestroyOnLoad would otherwise keep alive.
    /// </summary>
    public void OnDestroy()
    {
        if (nonVRHUD != null)
        {
            Destroy(nonVRHUD.gameObject);
        }
    }

    #region Basic control

    /// <summary>
    /// Changes the hover target only when a root selectable exists. Selecting the same target again
    /// does nothing; otherwise the previous target is unhighlighted first.
    /// </summary>
    public void Select(Selectable selectable)
    {
        if (KTInputManager.Instance.RootSelectable != null)
        {
            if (selectable != currentSelectable)
            {
                if (currentSelectable != null)
                {
                    currentSelectable.SetHighlight(false);
                }
                currentSelectable = selectable;
                currentSelectable.HandleSelect(true);
            }
        }
    }

    /// <summary>
    /// Removes the hover highlight; does nothing when no target is hovered.
    /// </summary>
    public void Deselect()
    {
        if (currentSelectable != null)
        {
            currentSelectable.SetHighlight(false);
            currentSelectable = null;
        }
    }

    /// <summary>
    /// Hands the hovered selectable to KTInputManager and starts an interaction. isButtonHeld stays
    /// true until InteractEnded or a back press.
    /// </summary>
    public void Interact()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            if (KTInputManager.Instance.RootSelectable != null)
            {
                if (currentSelectable != null)
                {
                    isButtonHeld = true;
                    KTInputManager.Instance.Select(currentSelectable);
                    KTInputManager.Instance.SelectableManager.HandleInteract();
                }
            }
        }
    }

    /// <summary>
    /// Ends the interaction on whatever the SelectableManager has selected, which may differ from
    /// the hover target. When the mouse is not the active controller, the release switches the
    /// control type to mouse instead.
    /// </summary>
    public void InteractEnded()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Selectable selectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            if (selectable != null)
            {
                selectable.OnInteractEnded();
            }
            isButtonHeld = false;
        }
        else
        {
            KTInputManager.Instance.SetControlType(ControlType.Mouse, false);
        }
    }

    /// <summary>
    /// Cancels through the SelectableManager and clears isButtonHeld.
    /// </summary>
    public void HandleBackButtonPress()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            isButtonHeld = false;
            selectableManager.HandleCancel();
        }
    }

    public override void ResetRotation()
    {
        // NOOP
    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        return true;
    }
    #endregion

    /// <summary>
    /// True when pitch is within TouchStickyAngle of either limit. With TiltLimitDegrees at 95,
    /// that means pitch above 70 or below -70.
    /// </summary>
    private bool ShouldTouchStick()
    {
        Vector3 tilt = selectableManager.GetHeldObjectTiltEulerAngles();
        float pitch = tilt.x;
        float minPitch = -TiltLimitDegrees;
        float maxPitch = TiltLimitDegrees;
        bool touchStickingTop = maxPitch - pitch < TouchStickyAngle;
        bool touchStickingBottom = pitch - minPitch < TouchStickyAngle;

        return touchStickingTop || touchStickingBottom;

    }

    /// <summary>
    /// Gets the new yaw and pitch from MouseRotation and writes them back to the SelectableManager.
    /// When mouseInputActive is true it follows mouse or scroll input; otherwise it settles pitch
    /// toward zero.
    /// </summary>
    private void HandleMouseRotation(bool mouseInputActive, bool rightButtonHeld)
    {
        Vector3 tilt = selectableManager.GetHeldObjectTiltEulerAngles();
        float yaw = selectableManager.GetZSpin();
        float pitch = tilt.x;
        float minYaw = float.MinValue;
        float maxYaw = float.MaxValue;
        
        // Yaw limits apply only during an interaction. On the front face the window is plus or
        // minus 70 around 0, expressed as 290..430 when yaw is above 270 so the range stays
        // continuous, and yaw between 100 and 270 stays unlimited. The back face uses 110..250,
        // which is plus or minus 70 around 180.
        if (isButtonHeld)
        {
            // Stop yaw at certain values depending on whether the back or front face is being viewed.
            if (selectableManager.GetActiveFace() == FaceEnum.Front)
            {
                if (yaw > 270)
                {
                    minYaw = 290f;
                    maxYaw = 430f;
                }
                else if (yaw < 100)
                {
                    minYaw = -70f;
                    maxYaw = 70f;
                }
            }
            else
            {
                minYaw = 110f;
                maxYaw = 250f;
            }
        }
        
        float minPitch = -TiltLimitDegrees;
        float maxPitch = TiltLimitDegrees;
        float newYaw;
        float newPitch;
        if (mouseInputActive)
        {
            mouseRotation.UpdateMouseRotation(yaw, pitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch,
                maxPitch, out newYaw, out newPitch, rightButtonHeld);
        }
        else
        {
            mouseRotation.SettleMouseRotation(yaw, pitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch,
                maxPitch, out newYaw, out newPitch);
        }
        tilt.x = newPitch;
        // Shifts the tilt's z by the yaw change so the two stay in step; for example, yaw going
        // from 10 to 15 adds 5 to tilt.z.
        tilt.z -= yaw - newYaw;
        Quaternion tiltRotation = Quaternion.Euler(tilt);
        selectableManager.SetHeldObjectTiltEulerAngles(tilt);
        selectableManager.SetZSpin(newYaw);
        // The final rotation is the base held-object rotation followed by the tilt.
        selectableManager.SetControlsRotation(
            selectableManager.GetBaseHeldObjectTransform().rotation * tiltRotation);

    }
    #endregion

    #region View rotation

    /// <summary>
    /// Draws edge feedback, switches glance mode and rotates the camera. When onlyRecenter is set,
    /// glance mode is cancelled, so both camera axes get a target of zero.
    /// </summary>
    protected void HandleViewRotation(bool onlyRecenter)
    {
        float boundaryWidth = SCREEN_BOUNDARY_PERCENT * Screen.height;
        // Half-strength bars appear within 2.5 edge bands and full strength inside one band. At a
        // height of 1000 the band is 38 px, so x = 50 gives 0.5 and x = 20 gives 1.
        float barPct = 2.5f;

        // Show bars:
        if (Input.mousePosition.x < boundaryWidth * barPct)
        {
            if (Input.mousePosition.x < boundaryWidth)
            {
                nonVRHUD.LeftArrowValue = 1f;
                nonVRHUD.LeftBarValue = 1f;
            }
            else
            {
                nonVRHUD.LeftArrowValue = .5f;
                nonVRHUD.LeftBarValue = .5f;
            }
        }
        else if (Input.mousePosition.x > Screen.width - boundaryWidth * barPct)
        {
            if (Input.mousePosition.x > Screen.width - boundaryWidth)
            {
                nonVRHUD.RightArrowValue = 1f;
                nonVRHUD.RightBarValue = 1f;
            }
            else
            {
                nonVRHUD.RightArrowValue = .5f;
                nonVRHUD.RightBarValue = .5f;
            }
        }

        if (Input.mousePosition.y < boundaryWidth * barPct)
        {
            if (Input.mousePosition.y < boundaryWidth)
            {
                nonVRHUD.BottomArrowValue = 1f;
                nonVRHUD.BottomBarValue = 1f;
            }
            else
            {
                nonVRHUD.BottomArrowValue = .5f;
                nonVRHUD.BottomBarValue = .5f;
            }
        }
        else if (Input.mousePosition.y > Screen.height - boundaryWidth * barPct)
        {
            if (Input.mousePosition.y > Screen.height - boundaryWidth)
            {
                nonVRHUD.TopArrowValue = 1f;
                nonVRHUD.TopBarValue = 1f;
            }
            else
            {
                nonVRHUD.TopArrowValue = .5f;
                nonVRHUD.TopBarValue = .5f;
            }
        }

        bool isOnEdge = IsOnEdge;
        // Glance mode starts with a left click in the edge band and ends with the left release.
        if (isOnEdge && Input.GetMouseButtonDown(0))
        {
            viewRotMode = true;
        }

        if (viewRotMode && Input.GetMouseButtonUp(0))
        {
            viewRotMode = false;
        }

        if (onlyRecenter)
        {
            viewRotMode = false;
        }

        // Cursor offset from the screen centre, scaled to -1..1 per axis. The vertical value is
        // negated, so positions above the centre are negative.
        float horizontalInput = (Input.mousePosition.x - Screen.width / 2f) / (Screen.width / 2f);
        float verticalInput = (Input.mousePosition.y - Screen.height / 2f) / (Screen.height / 2f) * -1;

        float angle;
        if (viewRotMode)
        {
            nonVRHUD.BottomArrowValue = 1f;
            nonVRHUD.TopArrowValue = 1f;
            nonVRHUD.LeftArrowValue = 1f;
            nonVRHUD.RightArrowValue = 1f;

            nonVRHUD.BottomBarValue = 0f;
            nonVRHUD.TopBarValue = 0f;
            nonVRHUD.LeftBarValue = 0f;
            nonVRHUD.RightBarValue = 0f;

            // The arrow points away from the centre. With the cursor at the middle of the left
            // edge, horizontal is -1 and vertical is 0, so the angle is atan2(1, 0) = 90 degrees.
            angle = Mathf.Rad2Deg * Mathf.Atan2(-1f * horizontalInput, -1f * verticalInput);

            Cursor.SetCursor(MouseCursor.CursorModeEnum.Arrow, angle);
        }
        else
        {
            Cursor.SetCursor(MouseCursor.CursorModeEnum.Cursor, 0f);
        }

        // In glance mode the camera target is the cursor offset; otherwise it is 0 on both axes.
        if (viewRotMode)
        {
            horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, horizontalInput, BaseViewRotateSpeed);
            verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, verticalInput, BaseViewRotateSpeed);
        }
        else
        {
            horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, 0f, BaseViewRotateSpeed);
            verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, 0f, BaseViewRotateSpeed);
        }

        AbstractPlatformUtil.Instance.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
    }

    #endregion

    public override bool HighlightOnInteraction()
    {
        return false;
    }
}
