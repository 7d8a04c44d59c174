/*
 * Acts as the single scene-surviving input manager. On Awake it creates one controls object for
 * each control type that has a prefab assigned and that the platform reports as supported, then
 * picks a starting control type. SetControlType disables the gaze, Daydream, mouse and motion
 * controls, enables the chosen one and stores it in currentControls, which most later calls
 * forward to. Selection work goes through the SelectableManager created first in Awake, so nearly
 * every public method needs Awake to have run. The primary and second-screen InControl devices
 * live in static fields that device-detach events reset, falling back to InputDevice.Null. Motion
 * control is one-way: it can only be chosen with firstSet true, and once active no other type can
 * replace it.
 */
using log4net;
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;

///<summary>
/// The KT Input Manager can serve as a central location for all input.
/// It heavily relies upon InControl, but contains some logic that is specific
/// to our platform.
///<summary>
public class KTInputManager : MonoBehaviour {
    /// <summary>
    /// Backing field for RootSelectable; whether it is null decides if the current controls get
    /// interaction enabled or disabled.
    /// </summary>
    protected Selectable rootSelectable;

    // The prefab of the gamepad input object
    public GameObject GamepadControlsPrefab;

    // The prefab of the gaze input object
    public GameObject GazeControlsPrefab;

    // The prefab of the mouse input object
    public GameObject MouseControlsPrefab;

    // The prefab of the motion input object
    public GameObject MotionControlsPrefab;

    // The gameobject of the selectable manager
    public GameObject SelectableManagerPrefab;

    // Callback for when the active control type has changed
    public Action OnControlTypeChanged;

    /// <summary>
    /// The controls object picked by the last successful SetControlType. It is null before the
    /// first call, and also after choosing Gamepad when no gamepad controls were created.
    /// ResetRotation, SetControlsMode and ShouldPushFloatingHoldablesBackFromCamera read it without
    /// a null check, so they need it set.
    /// </summary>
    protected AbstractControls currentControls;

    // Logger for debugging
    protected static ILog logger = LogManager.GetLogger(typeof(KTInputManager));

    // Instance of the input manager singleton
    public static KTInputManager Instance { get; protected set; }

    // The current device being used (for everything other than Second Screen experience)
    public static InControl.InputDevice CurrentDevice = InControl.InputDevice.Null;

    // The current list of devices being used to access Second Screen experience
    public static List<InControl.InputDevice> CurrentSecondScreenDevices = new List<InControl.InputDevice> { InControl.InputDevice.Null };

    /// <summary>
    /// Setting this always has side effects, even when the value is unchanged. Null clears the
    /// SelectableManager selection and disables interaction on the current controls. Any other
    /// value re-enables interaction.
    /// </summary>
    public Selectable RootSelectable {
        get {
            return rootSelectable;
        }
        set {
            if (rootSelectable != value) {
                rootSelectable = value;
            }
            if (rootSelectable == null) {
                SelectableManager.ClearSelection();
                if (currentControls != null) {
                    currentControls.DisableInteraction();
                }
            } else if (currentControls != null) {
                currentControls.EnableInteraction();
            }
        }
    }

    public GamepadControls GamepadControls { get; protected set; }

    public GazeControls GazeControls { get; protected set; }

    public TouchpadControls TouchpadControls { get; protected set; }

    public MouseControls MouseControls { get; protected set; }

    public MotionControls MotionControls { get; protected set; }

    public SelectableManager SelectableManager { get; protected set; }

    /// <summary>
    /// Static, so the last chosen type outlives this instance; a later manager's Awake re-applies
    /// it instead of starting again from Gaze.
    /// </summary>
    protected static ControlType currentControlType = ControlType.Gaze;
    /// <summary>
    /// The setter raises OnControlTypeChanged only when the new type differs from the old one, so
    /// re-setting the same type is silent.
    /// </summary>
    public ControlType CurrentControlType {
        get {
            return currentControlType;
        }
        protected set {
            ControlType oldControlType = currentControlType;
            currentControlType = value;
            if (currentControlType != oldControlType && OnControlTypeChanged != null) {
                OnControlTypeChanged();
            }
        }
    }
    public DaydreamControls DaydreamControls { get; protected set; }
    public TouchControls TouchControls { get; protected set; }

    // Google Cardboard and Google Daydream have a separate input manager
    // prefab that we use to get touchpad controls
    public GameObject DaydreamControlsPrefab;

    // The prefab of the touch-screen input manager
    public GameObject TouchControlsPrefab;

    /// <summary>
    /// Enforces a single instance by throwing on a second Awake. The SelectableManager is created
    /// before any controls or SetControlType call because the type switch reaches it through
    /// GetCurrentSelectable. Each controls block needs both its prefab and platform support, so any
    /// controls property may stay null.
    /// </summary>
    void Awake() {
        if (Instance != null) {
            throw new Exception("Tried to instantiate a second Input Manager!");
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        SelectableManager = Instantiate(SelectableManagerPrefab).GetComponent<SelectableManager>();
        SelectableManager.transform.parent = transform;

        // If we have a gamepad controls prefab and the current device supports it, then instantiate it
        if (GamepadControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gamepad)) {
            GamepadControls = Instantiate(GamepadControlsPrefab).GetComponent<GamepadControls>();
            GamepadControls.transform.parent = transform;
        }

        // On Daydream-capable platforms a GVRControls component on this object serves as
        // TouchpadControls.
        if (DaydreamControlsPrefab != null &&
            AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Daydream)) {
            GVRControls tpControls = this.gameObject.AddComponent<GVRControls>();
            TouchpadControls = tpControls;
            DaydreamControls = Instantiate(DaydreamControlsPrefab).GetComponentInChildren<DaydreamControls>();
        }

        // If we have a gaze controls prefab and the current device supports it, then instantiate it
        if (GazeControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gaze)) {
            // If gaze is also supported, this replaces the TouchpadControls reference set in the
            // Daydream block with a plain TouchpadControls component.
            TouchpadControls = gameObject.AddComponent<TouchpadControls>();
            TouchpadControls.transform.parent = transform;
            GazeControls = Instantiate(GazeControlsPrefab).GetComponent<GazeControls>();
        }

        // If we have a mouse controls prefab and the current device supports it, then instantiate it
        if (MouseControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse)) {
            MouseControls = Instantiate(MouseControlsPrefab).GetComponent<MouseControls>();
        }

        if (TouchControlsPrefab != null &&
            AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Touch)) {
            TouchControls = Instantiate(TouchControlsPrefab).GetComponent<TouchControls>();
        }

        // If we have a motion controls prefab and the current device supports it, then instantiate it
        if (MotionControlsPrefab != null && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Motion)) {
            MotionControls = Instantiate(MotionControlsPrefab).GetComponent<MotionControls>();
        }
        
        // If have no controls other than a gamepad, set to gamepad
        if (GazeControlsPrefab == null && DaydreamControlsPrefab == null && MouseControlsPrefab == null && MotionControlsPrefab == null && GamepadControlsPrefab != null) {
            SetControlType(ControlType.Gamepad);
        } else {
            // Passes firstSet as false, so a stored Motion type is refused here unless Motion is
            // already the current type.
            SetControlType(currentControlType);
        }

        // Setup handles for when we get or lose a new device
        InControl.InputManager.OnDeviceAttached += OnDeviceAttached;
        InControl.InputManager.OnDeviceDetached += OnDeviceDetached;

        // Display initial InControl status
        LogInputStatus();
    }

    /// <summary>
    /// Clearing the singleton lets a later manager pass the duplicate check in Awake.
    /// </summary>
    void OnDestroy() {
        Instance = null;
    }

    /// <summary>
    /// Hands gaze and Daydream controls to the player's camera rig. It reparents mouse, touch and
    /// motion controls to whatever active center the player reports at call time, so the call has
    /// to be repeated if that center changes.
    /// </summary>
    public void SetPlayerController(PlayerController playerController) {
        if (GazeControls != null) {
            playerController.CameraRig.AddGazeControls(GazeControls);
        }

        if (DaydreamControls != null) {
            playerController.CameraRig.AddGazeControls(DaydreamControls);
        }

        // Set the parent of the mouse controls to the (currently valid) center object
        if (MouseControls != null) {
            MouseControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();

            // Set the relative position/rotation back to zero so that it'll snap to
            // the center we just set
            MouseControls.gameObject.transform.localPosition = Vector3.zero;
            MouseControls.gameObject.transform.localRotation = Quaternion.identity;
        }

        // Set the parent of the touch controls to the (currently valid) center object
        if (TouchControls != null) {
            TouchControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();

            // Set the relative position/rotation back to zero so that it'll snap to
            // the center we just set
            TouchControls.gameObject.transform.localPosition = Vector3.zero;
            TouchControls.gameObject.transform.localRotation = Quaternion.identity;
        }

        // Set the parent of the motion controls to the (currently valid) center object
        if (MotionControls != null) {
            MotionControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();

            // Set the relative position/rotation back to zero so that it'll snap to
            // the center we just set
            MotionControls.gameObject.transform.localPosition = Vector3.zero;
            MotionControls.gameObject.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Writes the InControl platform, each known device with its support flag, and then both
    /// active-device slots.
    /// </summary>
    protected void LogInputStatus() {
        logger.InfoFormat("InControl Platform: {0}", InControl.InputManager.Platform);
        logger.InfoFormat("InControl Devices: {0}", InControl.InputManager.Devices.Count);

        foreach (InControl.InputDevice device in InControl.InputManager.Devices) {
            logger.InfoFormat("{0} ({1}): {2}", device.Name, device.Meta,
                device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported");
        }

        LogActiveDevice(DeviceTypeEnum.Primary);
        LogActiveDevice(DeviceTypeEnum.SecondScreen);
    }

    ///<summary>
    /// Log a debug message when a device is attached.
    ///<summary>
    protected void OnDeviceAttached(InControl.InputDevice device) {
        logger.InfoFormat("Device attached: {0} ({1}) [{2}] [Platform: {3}]", device.Name, device.Meta,
                        device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported",
                        InControl.InputManager.Platform);
    }

    /// <summary>
    /// A detached device is checked against the second-screen list first, so a device in both slots
    /// only updates that list. If removal empties the list, a Null placeholder is added, because
    /// ForceCurrentSecondScreenDevices reads the first element. Example: list [A], A detaches, list
    /// becomes [Null], and the log reads "Null (and 0 more)".
    /// </summary>
    protected void OnDeviceDetached(InControl.InputDevice device) {
        logger.InfoFormat("Device detached: {0} ({1}) [{2}] [Platform: {3}]", device.Name, device.Meta,
                        device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported",
                        InControl.InputManager.Platform);

        if (CurrentSecondScreenDevices.Contains(device)) {
            CurrentSecondScreenDevices.Remove(device);
            if (CurrentSecondScreenDevices.Count == 0) {
                CurrentSecondScreenDevices.Add(InControl.InputDevice.Null);
            }
            ForceCurrentSecondScreenDevices(CurrentSecondScreenDevices);
        } else if (CurrentDevice == device) {
            ForceCurrentDevice(InControl.InputDevice.Null);
        }
    }

    /// <summary>
    /// Vibration is stopped before the device is swapped. The argument must not be null because its
    /// Name is logged; use InputDevice.Null for none.
    /// </summary>
    protected void ForceCurrentDevice(InControl.InputDevice currentDevice) {
        if (CurrentDevice != null) {
            StopVibrate();
        }

        CurrentDevice = currentDevice;
        // The Null device is never passed to the gamepad controls, so after a reset to Null they
        // keep their previous device. They also get no device until they report Initialized.
        if (CurrentDevice != null && CurrentDevice != InControl.InputDevice.Null && GamepadControls != null && GamepadControls.Initialized) {
            GamepadControls.SetDevice(CurrentDevice);
        }
        logger.InfoFormat("Current device changed to {0}!", currentDevice.Name);
        LogActiveDevice(DeviceTypeEnum.Primary);
    }

    /// <summary>
    /// Stores the caller's list itself as the shared static list, so later detaches change that
    /// list in place. The list must hold at least one device. Example: [A, B] logs "A (and 1
    /// more)".
    /// </summary>
    protected void ForceCurrentSecondScreenDevices(List<InControl.InputDevice> secondScreenDevices) {
        CurrentSecondScreenDevices = secondScreenDevices;
        if (SecondScreenManager.Instance != null) {
            SecondScreenManager.Instance.SecondScreenControls.ReplaceWithNewDevices(CurrentSecondScreenDevices);
        }
        logger.InfoFormat("Current SecondScreen device changed to {0} (and {1} more)!", secondScreenDevices[0].Name, secondScreenDevices.Count - 1);
        LogActiveDevice(DeviceTypeEnum.SecondScreen);
    }

    public void SetCurrentDevice(InControl.InputDevice currentDevice) {
        ForceCurrentDevice(currentDevice);
    }

    public void SetCurrentSecondScreenDevices(List<InControl.InputDevice> secondScreenDevices) {
        ForceCurrentSecondScreenDevices(secondScreenDevices);
    }

    protected enum DeviceTypeEnum {
        Primary,
        SecondScreen
    };

    /// <summary>
    /// Static so it can report the static device fields. Primary logs CurrentDevice or a null
    /// notice. SecondScreen logs one line for each list entry.
    /// </summary>
    private static void LogActiveDevice(DeviceTypeEnum deviceType) {
        string desc = deviceType == DeviceTypeEnum.Primary ? "Active device" : "Active SecondScreen device";
        if (deviceType == DeviceTypeEnum.Primary) {
            InControl.InputDevice currentDevice = CurrentDevice;
            if (currentDevice != null) {
                logger.InfoFormat("{0}: {1} ({2}) [{3}] [Platform: {4}]", desc, currentDevice.Name, currentDevice.Meta, 
                                currentDevice.IsSupportedOnThisPlatform ? "Supported" : "Not Supported",
                                InControl.InputManager.Platform);
            } else {
                logger.InfoFormat("{0} is null! [Platform: {1}]", desc, InControl.InputManager.Platform);
            }
        } else {
            foreach (InControl.InputDevice currentDevice in CurrentSecondScreenDevices) {
                logger.InfoFormat("{0}: {1} ({2}) [{3}] [Platform: {4}]", desc, currentDevice.Name, currentDevice.Meta, 
                                currentDevice.IsSupportedOnThisPlatform ? "Supported" : "Not Supported",
                                InControl.InputManager.Platform);
            }
        }
    }

    /// <summary>
    /// Checks in order: unsupported types change nothing. An active Motion type blocks every
    /// switch. Motion itself is refused unless firstSet is true. Only then are the gaze, Daydream,
    /// mouse and motion controls disabled; gamepad and touch controls are not disabled here.
    /// </summary>
    public void SetControlType(ControlType type, bool firstSet = false) {
        logger.DebugFormat("Requested setting control type to: {0}", type);

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(type)) {
            if (CurrentControlType == ControlType.Motion) {
                logger.DebugFormat("Cannot switch from motion controls to other control types.");
                return;
            }

            if (!firstSet && type == ControlType.Motion) {
                logger.DebugFormat("Cannot switch to motion controls after loading screen.");
                return;
            }

            // Disable all input methods
            if (GazeControls != null) { GazeControls.Disable(); }
            if (DaydreamControls != null) { DaydreamControls.Disable(); }
            if (MouseControls != null) { MouseControls.Disable(); }
            if (MotionControls != null) { MotionControls.Disable(); }

            // If the type is supported, populate this at random and then
            // populate it specifically below by pulling out the control from our container
            logger.DebugFormat("Control type supported. Settting control type to: {0}", type);
            // The type is stored before the switch, so OnControlTypeChanged listeners run before
            // the new controls are enabled and before currentControls changes.
            CurrentControlType = type;

            switch(type) {
                case ControlType.Gaze:
                    // Pointer-style schemes drop the current selection. The Gamepad case instead
                    // calls HandleSelect(false) on it so the selection stays visible.
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    // Assumes the gaze controls were created; a supported type whose prefab was
                    // missing reaches Enable on a null reference. The same holds for the other
                    // enabling cases.
                    currentControls = GazeControls;
                    GazeControls.Enable();
                break;
                case ControlType.Daydream:
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    currentControls = DaydreamControls;
                    DaydreamControls.Enable();
                break;
                case ControlType.Gamepad:
                    currentControls = GamepadControls;
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleSelect(false);
                    }
                break;
                case ControlType.Mouse:
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    MouseControls.Enable();
                    currentControls = MouseControls;
                break;
                case ControlType.Touch:
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    TouchControls.Enable();
                    currentControls = TouchControls;
                break;
                case ControlType.Motion:
                    if (GetCurrentSelectable() != null) {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    MotionControls.Enable();
                    currentControls = MotionControls;
                    // Motion also switches the SelectableManager into its motion mode.
                    SelectableManager.EnableMotionControls();
                break;
                // Reached only for a supported type with no case. CurrentControlType has already
                // changed, while currentControls keeps the previous object.
                default:
                    logger.ErrorFormat("Unsupported ControlType: {0}", type);
                break;
            }
        } else {
            logger.Debug("Control type not supported. Not changing control type.");
        }
    }

    public bool IsMotionControlMode() {
        return currentControlType == ControlType.Motion;
    }

    public Quaternion GetControlRotation() {
        return SelectableManager.GetControlWorldRotation();
    }

    public FaceEnum GetActiveFace() {
        return SelectableManager.GetActiveFace();
    }

    public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime) {
        SelectableManager.RotateBaseObject(startingRotation, targetRotation, tweenTime);
    }

    public void RotateControlsToFocus(Quaternion targetRotation, float tweenTime) {
        SelectableManager.RotateControlsToFocus(targetRotation, tweenTime);
    }

    //Makes the controller vibrate for the given duration
    public void Vibrate(float duration, float intensity) {
        // This forwards to the gamepad controls, when they exist, whatever scheme is active.
        if (GamepadControls != null) {
            GamepadControls.Vibrate(duration, intensity);
        }
    }

    /// <summary>
    /// Feedback goes only to the active scheme. The gamepad gets 0.7 seconds at full intensity,
    /// motion controls get an explosion haptic event, and any other scheme gets nothing.
    /// </summary>
    public void AddExplosionVibration() {
        if (GamepadControls != null && currentControls == GamepadControls) {
            GamepadControls.Vibrate(.7f, 1f);
        } else if (MotionControls != null && currentControls == MotionControls) {
            MotionControls.AddHapticEvent(KTTrackedController.HapticType.Explosion, 1.0f);
        }
    }

    /// <summary>
    /// Forwards to the gamepad controls whenever they exist, whichever scheme is active.
    /// </summary>
    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitudeModifier = 1.0f,
                                        float punchDuration = 0.75f, float punchOscillationPeriod = 0.3f) {
        if (GamepadControls != null) {
            GamepadControls.AddInteractionPunch(pointOfContact, punchAmplitudeModifier, punchDuration, punchOscillationPeriod);
        }
    }

    public Selectable GetCurrentSelectable() {
        return SelectableManager.GetCurrentSelectable();
    }

    public void Select(Selectable newSelectable) {
        SelectableManager.Select(newSelectable, false);
    }

    /// <summary>
    /// Motion controls also drop held objects, but only when they are the active controls.
    /// </summary>
    public void LetGo() {
        SelectableManager.LetGo();

        if (IsActiveController(MotionControls)) {
            MotionControls.ReleaseObjects();
        }
    }

    /// <summary>
    /// Gaze and Daydream trackers are cleared before the root default is chosen. In motion mode the
    /// manager's motion mode is re-enabled afterwards and the motion controls' own selection is
    /// cleared.
    /// </summary>
    public void SelectRootDefault() {
        if (GazeControls != null) {
            GazeControls.Tracker.ClearSelection();
        }

        if (DaydreamControls != null) {
            DaydreamControls.Tracker.ClearSelection();
        }

        SelectableManager.SelectRootDefault();

        if (IsActiveController(MotionControls)) {
            SelectableManager.EnableMotionControls();
            MotionControls.ClearSelection();
        }
    }

    public void HandleCancel() {
        SelectableManager.HandleCancel();
    }

    public void StopVibrate() {
        if (GamepadControls != null) {
            GamepadControls.StopVibrate();
        }
    }

    public void LockSelection(Selectable selectable) {
        SelectableManager.LockSelection(selectable);
    }

    public void UnlockSelection() {
        SelectableManager.UnlockSelection();
    }

    /// <summary>
    /// Gaze stays disabled even when the switch to Gamepad is refused, for example while Motion is
    /// active or when the platform lacks gamepad support.
    /// </summary>
    public void DisableGazeControls() {
        if (GazeControls != null) {
            GazeControls.Disable();
        }
        SetControlType(ControlType.Gamepad);
    }

    /// <summary>
    /// Compares references. Passing null returns true while no controls are current.
    /// </summary>
    public bool IsActiveController(AbstractControls controls) {
        return controls == currentControls;
    }

    /// <summary>
    /// Setting RootSelectable to null already clears the SelectableManager selection and disables
    /// interaction. The current controls then drop their own selection.
    /// </summary>
    public void ClearSelection() {
        RootSelectable = null;
        SelectableManager.ClearSelection();
        if (currentControls != null) {
            currentControls.ClearSelection();
        }
    }

    public void ResetRotation() {
        currentControls.ResetRotation();
    }

    public bool ShouldRotateOnFocus() {
        return true;
    }

    public bool ShouldPushFloatingHoldablesBackFromCamera() {
        return currentControls.ShouldPushFloatingHoldablesBackFromCamera();
    }

    /// <summary>
    /// Unlike the neighbouring forwarders, this one handles missing current controls by returning
    /// false.
    /// </summary>
    public bool HighlightOnInteraction() {
        if (currentControls == null) {
            return false;
        }
        return currentControls.HighlightOnInteraction();
    }

    public void SetControlsMode(AbstractControls.ControlsMode mode) {
        currentControls.SetControlsMode(mode);
    }

    /// <summary>
    /// Only Daydream controls have a laser distance; without them this does nothing.
    /// </summary>
    public virtual void SetMaxLaserDistance(float newMaxLaserDistance) {
        if (DaydreamControls != null) {
            DaydreamControls.SetMaxLaserDistance(newMaxLaserDistance);
        }
    }

    public virtual void ClearMaxLaserDistance() {
        if (DaydreamControls != null) {
            DaydreamControls.ClearMaxLaserDistance();
        }
    }
    
    /// <summary>
    /// Escape cannot open the menu in motion mode.
    /// </summary>
    public bool AllowEscapeToActivateMenu() {
        return !IsMotionControlMode();
    }
}
