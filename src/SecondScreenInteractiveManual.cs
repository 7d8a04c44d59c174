/*
 * Shows the manual on a second screen once that screen has its own input device, with a logo and
 * instructions until then. A state machine moves from Loading, to waiting for the primary player's
 * input, to waiting for second-screen input, to input acquired. OnEnable jumps to the state that
 * matches the current input setup, and Update advances by polling. Every path into the acquired
 * state selects the manual's grid view, so navigation starts there. Loading overlay events fade a
 * local overlay image in and out.
 */
using System.Collections.Generic;
using Assets.Scripts.Input;
using Assets.Scripts.Manual;
using Assets.Scripts.Menu.Animations;
using Assets.Scripts.Platform;
using InControl;
using TMPro;
using UnityEngine;

public class SecondScreenInteractiveManual : MonoBehaviour
{
	public enum StateEnum
	{
		Loading,
		WaitingForPrimaryInput,
		WaitingForSecondScreenInput,
		SecondScreenInputAcquired
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SecondScreenInteractiveManual));
	public InteractiveManual InteractiveManual { get; protected set; }
	public InteractiveManual InteractiveManualPrefab;
	public GameObject Logo;
	public GameObject WaitingForVRInstructions;
	public GameObject VRReadyInstructions;
	public TextMeshPro BombManualText;
	public LoadingOverlayImage LoadingOverlayImage;
	protected StateEnum currentState;

	protected void Awake()
	{
		// The manual is created as a child at the local origin and shares SecondScreenManager's
		// SelectableManager.
		InteractiveManual = Instantiate(InteractiveManualPrefab);
		InteractiveManual.transform.parent = transform;
		InteractiveManual.transform.localPosition = Vector3.zero;
		InteractiveManual.SelectableManager = SecondScreenManager.Instance.SelectableManager;
		BombManualText.text = string.Format("You can also view or print manual version {0} at <b>www.printed-guide.example</b>", ManualMetaData.BOMB_CLASSIFICATION);
		LoadingOverlayImage.FadeOut();
	}

	protected void Start()
	{
		// Subscribed here and removed in OnDestroy through the same LoadingOverlay singleton.
		LoadingOverlay.Instance.OnLoadingOverlayEnabled += OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled += OnLoadingOverlayDisabled;
	}

	protected void OnDestroy()
	{
		LoadingOverlay.Instance.OnLoadingOverlayEnabled -= OnLoadingOverlayEnabled;
		LoadingOverlay.Instance.OnLoadingOverlayDisabled -= OnLoadingOverlayDisabled;
	}

	public void OnEnable()
	{
		// Checked in order: loading unfinished, then no primary device outside motion control
		// mode, then a second-screen list of only one Null device. Otherwise input counts as
		// acquired.
		if (!SecondScreenManager.Instance.IsInitialLoadComplete)
		{
			ChangeState(StateEnum.Loading);
		}
		else if (KTInputManager.CurrentDevice == InputDevice.Null && !KTInputManager.Instance.IsMotionControlMode() /* not only wait for "null" input in motion control mode because it will stay there forever */)
		{
			ChangeState(StateEnum.WaitingForPrimaryInput);
		}
		else if (KTInputManager.CurrentSecondScreenDevices.Count == 1 && KTInputManager.CurrentSecondScreenDevices[0] == InputDevice.Null)
		{
			ChangeState(StateEnum.WaitingForSecondScreenInput);
		}
		else
		{
			ChangeState(StateEnum.SecondScreenInputAcquired);
		}
	}

	public void ChangeState(StateEnum newState)
	{
		logger.DebugFormat("Changing state from {0} to {1}", currentState, newState);
		// On platforms that assign controllers automatically, WaitingForPrimaryInput is replaced
		// before any UI changes, so its instructions never appear there.
		if (AbstractPlatformUtil.Instance.AutomaticallyAssignControllers() && newState == StateEnum.WaitingForPrimaryInput)
		{
			newState = StateEnum.WaitingForSecondScreenInput;
			logger.DebugFormat("No need to wait for primary input on PS4 - skipping to {0}", newState);
		}

		currentState = newState;
		// Each state sets all four objects explicitly, so the result does not depend on the
		// previous state.
		switch (currentState)
		{
			case StateEnum.Loading:
				Logo.gameObject.SetActive(true);
				InteractiveManual.gameObject.SetActive(false);
				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(false);
				break;
			case StateEnum.WaitingForPrimaryInput:
				InteractiveManual.gameObject.SetActive(false);
				Logo.gameObject.SetActive(true);
				WaitingForVRInstructions.gameObject.SetActive(true);
				VRReadyInstructions.gameObject.SetActive(false);
				MenuAnimationHelper.CancelAndAnimateIn(WaitingForVRInstructions, null);
				break;
			case StateEnum.WaitingForSecondScreenInput:
				InteractiveManual.gameObject.SetActive(false);
				Logo.gameObject.SetActive(true);
				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(true);
				MenuAnimationHelper.CancelAndAnimateIn(VRReadyInstructions, null);
				break;
			case StateEnum.SecondScreenInputAcquired:
				InteractiveManual.gameObject.SetActive(true);
				Logo.gameObject.SetActive(false);
				WaitingForVRInstructions.gameObject.SetActive(false);
				VRReadyInstructions.gameObject.SetActive(false);
				break;
		}
	}

	protected void Update()
	{
		switch (currentState)
		{
			case StateEnum.Loading:
				if (SecondScreenManager.Instance.IsInitialLoadComplete)
				{
					ChangeState(StateEnum.WaitingForPrimaryInput);
				}
				break;
			case StateEnum.WaitingForPrimaryInput:
				if (KTInputManager.CurrentDevice != InputDevice.Null || KTInputManager.Instance.IsMotionControlMode() /* not only wait for "null" input in motion control mode because it will stay there forever */)
				{
					// While the loading overlay is visible, the state holds and only the waiting
					// instructions are hidden. The check repeats every frame.
					if (!LoadingOverlay.Instance.IsVisible)
					{
						ChangeState(StateEnum.WaitingForSecondScreenInput);
					}
					else
					{
						WaitingForVRInstructions.gameObject.SetActive(false);
					}
				}
				break;
			case StateEnum.WaitingForSecondScreenInput:
				// Wait for control from the second screen
				if (Assets.Scripts.Platform.AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gamepad))
				{
					if (Assets.Scripts.Platform.AbstractPlatformUtil.Instance.AutomaticallyAssignControllers())
					{
						// On PS4, all devices are available and any of them can be used to navigate the screen
						bool secondScreenDeviceEngaged = false;
						// The first assigned device with a button pressed this frame is enough,
						// and the assigned list stays as it is.
						foreach (InputDevice device in KTInputManager.CurrentSecondScreenDevices)
						{
							if (device.AnyButton.WasPressed)
							{
								secondScreenDeviceEngaged = true;
								break;
							}
						}
						if (secondScreenDeviceEngaged)
						{
							ChangeState(StateEnum.SecondScreenInputAcquired);
							SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>());
						}
					}
					else if (InputManager.ActiveDevice.AnyButton.WasPressed)
					{
						// A press from the primary device is ignored outside motion control mode.
						// Otherwise the pressing device becomes the only second-screen device.
						if (InputManager.ActiveDevice != KTInputManager.CurrentDevice || KTInputManager.Instance.IsMotionControlMode() /* add a second condition in case the device is also the current device but it's motion controls mode (which allows shooting raycasts as buttons to press) */)
						{
							// On PC, we wait for ANY key press from a gamepad device and then use that gamepad
							KTInputManager.Instance.SetCurrentSecondScreenDevices(new List<InputDevice> { InputManager.ActiveDevice });
							ChangeState(StateEnum.SecondScreenInputAcquired);
							SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>());
						}
					}
				}
				if (Input.GetKeyDown(KeyCode.Space))
				{
					// Mouse input is also enabled on the second screen
					KTInputManager.Instance.SetCurrentSecondScreenDevices(new List<InputDevice> { InputDevice.Null });
					ChangeState(StateEnum.SecondScreenInputAcquired);
					SecondScreenManager.Instance.SelectableManager.Select(InteractiveManual.GridView.GetComponent<Selectable>());
				}
				break;
			case StateEnum.SecondScreenInputAcquired:
				break;
		}
	}

	protected void OnLoadingOverlayEnabled()
	{
		// Mirrors the global loading overlay on this screen's own image.
		LoadingOverlayImage.FadeIn();
	}

	protected void OnLoadingOverlayDisabled()
	{
		LoadingOverlayImage.FadeOut();
	}
}
