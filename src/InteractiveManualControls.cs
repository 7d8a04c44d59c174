/*
 * Feeds gamepad and keyboard input to the interactive manual, keeping one action set with default
 * bindings per input device. ReplaceWithNewDevices brings the device dictionary in line with a
 * given list and updates the gamepad hints; the first time a device is added, Update ignores input
 * until two end-of-frame waits pass. Each frame Update polls every device: an open help overlay
 * blocks everything but closing it, and a visible loading overlay or missing selection parent
 * stops input. Otherwise directions and Select go to SelectableManager, and page, zoom, pan and
 * help actions go to the current view.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Input;
using InControl;
using UnityEngine;

public class InteractiveManualControls : MonoBehaviour
{
	/// <summary>
	/// Per-device state; currentDirection holds the direction read last frame, so a held stick or
	/// dpad moves the selection once, not once per frame.
	/// </summary>
	protected class DeviceActionsAndData
	{
        public InteractiveManualActions actions;
		public BombGame.Direction currentDirection;
    }

    protected static log4net.ILog logger = log4net.LogManager.GetLogger("Input");

	public SelectableManager SelectableManager;
	public InteractiveManual InteractiveManual;
	public float ZoomScaleFactor = 2.0f;
	public float ZoomThreshold = 0.2f;
	/// <summary>
	/// Scales pan per frame and also sets the clamp bound: with 1.5, each pan component is limited
	/// to ±0.75.
	/// </summary>
	public float PanScaleFactor = 1.5f;

	/// <summary>
	/// Keyed by device; RemoveDevice refills it with an InputDevice.Null entry whenever it would be
	/// empty, so Update always has an action set to poll.
	/// </summary>
	protected Dictionary<InputDevice, DeviceActionsAndData> devices;
	protected bool firstDeviceAssigned;
	protected bool waitAfterFirstDevice;

	void Awake()
	{
		devices = new Dictionary<InputDevice, DeviceActionsAndData>();
		// Seeded with a Null-device entry so input can be polled before any device list arrives;
		// RefreshHelpVisuals counts this entry as no gamepad.
		devices.Add(InputDevice.Null, CreateActionsAndData(InputDevice.Null));
	}

	/// <summary>
	/// The left stick is bound to both selection and pan, so in the large page view one push can
	/// move the selection and pan the page in the same frame; keyboard Up and Down arrows do the
	/// same when supported.
	/// </summary>
	protected DeviceActionsAndData CreateActionsAndData(InputDevice device)
    {
        InteractiveManualActions actions = new InteractiveManualActions();

		// Selection Controls
		actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.DPadLeft);
		actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
		actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.DPadUp);
		actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.LeftStickUp);
		actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.DPadRight);
		actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.LeftStickRight);
		actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.DPadDown);
		actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.PreviousPage.AddDefaultBinding(InputControlType.LeftBumper);
        actions.NextPage.AddDefaultBinding(InputControlType.RightBumper);
		actions.Select.AddDefaultBinding(InputControlType.Action1);
		actions.Deselect.AddDefaultBinding(InputControlType.Action2);

		// Zoom Controls
		actions.ZoomIn.AddDefaultBinding(InputControlType.RightTrigger);
		actions.ZoomOut.AddDefaultBinding(InputControlType.LeftTrigger);

        // Pan Controls
		actions.PanLeft.AddDefaultBinding(InputControlType.RightStickLeft);
		actions.PanUp.AddDefaultBinding(InputControlType.RightStickUp);
		actions.PanRight.AddDefaultBinding(InputControlType.RightStickRight);
		actions.PanDown.AddDefaultBinding(InputControlType.RightStickDown);
		actions.PanLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
		actions.PanUp.AddDefaultBinding(InputControlType.LeftStickUp);
		actions.PanRight.AddDefaultBinding(InputControlType.LeftStickRight);
		actions.PanDown.AddDefaultBinding(InputControlType.LeftStickDown);
        // Dpad up and down also pan only when the large page view disallows horizontal panning,
        // sharing those buttons with selection.
        if (!InteractiveManualLargePageView.AllowHorizontalPanning)
        {
            actions.PanUp.AddDefaultBinding(InputControlType.DPadUp);
            actions.PanDown.AddDefaultBinding(InputControlType.DPadDown);
        }

        
        actions.ToggleSideBySideView.AddDefaultBinding(InputControlType.Action4);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Start);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Options);

        // Keyboard
        if (Assets.Scripts.Platform.AbstractPlatformUtil.Instance.IsKeyboardInteractiveManualSupported())
        {
            // Selection Controls
            actions.ChangeSelectionLeft.AddDefaultBinding(Key.LeftArrow);
            actions.ChangeSelectionUp.AddDefaultBinding(Key.UpArrow);
            actions.ChangeSelectionRight.AddDefaultBinding(Key.RightArrow);
            actions.ChangeSelectionDown.AddDefaultBinding(Key.DownArrow);
            actions.Select.AddDefaultBinding(Key.Space);
            actions.Select.AddDefaultBinding(Key.Return);
            actions.Deselect.AddDefaultBinding(Key.Backspace);

            // Zoom Controls
            actions.ZoomIn.AddDefaultBinding(Key.Equals);
            actions.ZoomIn.AddDefaultBinding(Key.PadPlus);
            actions.ZoomOut.AddDefaultBinding(Key.Minus);
            actions.ZoomOut.AddDefaultBinding(Key.PadMinus);

            // Pan Controls
            actions.PanUp.AddDefaultBinding(Key.UpArrow);
            actions.PanDown.AddDefaultBinding(Key.DownArrow);
            
            actions.ToggleSideBySideView.AddDefaultBinding(Key.T);
            actions.ToggleHelp.AddDefaultBinding(Key.F1);
        }

		actions.Device = device;

		DeviceActionsAndData data = new DeviceActionsAndData();
		data.actions = actions;
		return data;
    }

	/// <summary>
	/// Update and RefreshHelpVisuals use InteractiveManual without a null check, so it must be set
	/// before either runs.
	/// </summary>
	public void SetInteractiveManual(InteractiveManual manual)
    {
        InteractiveManual = manual;
    }

	protected bool AddDevice(InputDevice device) 
	{
		bool added;
		if (!devices.ContainsKey(device))
		{
			devices.Add(device, CreateActionsAndData(device));
			added = true;
		}
		else 
		{
			added = false;
		}
		return added;
	}

	/// <summary>
	/// Clears the action set's device before dropping it, and re-adds the Null entry if the
	/// dictionary ends up empty.
	/// </summary>
	protected void RemoveDevice(InputDevice device) 
	{
		if (devices.ContainsKey(device))
        {
            InteractiveManualActions actions = devices[device].actions;
			actions.Device = InputDevice.Null;
			devices.Remove(device);
        }
		if (devices.Count == 0) 
		{
			devices.Add(InputDevice.Null, CreateActionsAndData(InputDevice.Null));
		}
	}

	/// <summary>
	/// New devices are added before stale ones are removed, so the dictionary is empty only when
	/// the list is. For example, from {Null} with [padA]: padA is added, Null is removed, and the
	/// first change pauses Update. Removals alone never start the pause.
	/// </summary>
	public void ReplaceWithNewDevices(List<InputDevice> newDevices)
	{
		bool devicesChanged = false;

        // Remove any invalid devices
		List<InputDevice> devicesToRemove = new List<InputDevice>();
		// Stale keys are gathered first because removing from a Dictionary while enumerating its
		// keys throws.
		foreach (InputDevice device in devices.Keys) 
		{
			if (!newDevices.Contains(device)) 
			{
				devicesToRemove.Add(device);
			}
		}

        // Add new devices
		foreach (InputDevice device in newDevices) 
		{
			bool added = AddDevice(device);
			if (added) 
			{
				devicesChanged = true;
			}
		}

		// Remove old devices
		foreach (InputDevice device in devicesToRemove) 
		{
			RemoveDevice(device);
		}

		if (devicesChanged) 
		{
			// Only the first change sets the wait flag; later changes still start the coroutine,
			// but it finds the flag false and ends at once.
			if (!firstDeviceAssigned) 
			{
				waitAfterFirstDevice = true;
			}
			firstDeviceAssigned = true;
			StartCoroutine(WaitAfterDeviceChange());
		}

		RefreshHelpVisuals();
	}

	/// <summary>
	/// Keeps waitAfterFirstDevice true across two end-of-frame points, then clears it so Update
	/// resumes.
	/// </summary>
	protected IEnumerator WaitAfterDeviceChange()
	{
		if (waitAfterFirstDevice) 
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			waitAfterFirstDevice = false;
		}
	}

	void Update()
	{
		if (waitAfterFirstDevice) 
		{
			return;
		}

		// Do help stuff first because we don't even want to process input for wires if we're in the help overlay
		if (InteractiveManual.IsHelpOverlayEnabled())
		{
			foreach (KeyValuePair<InputDevice, DeviceActionsAndData> kvp in devices) 
			{
                InteractiveManualActions actions = kvp.Value.actions;
				if (actions.ToggleHelp.WasPressed || actions.Deselect.WasPressed)
				{
					InteractiveManual.ToggleHelpOverlay();
				}
			}
			// Returning here means no selection, zoom or pan is processed while the overlay is
			// open, including the frame it closes.
			return;
		}

        // If the loading dialog is up, don't do anything
		if (LoadingOverlay.Instance.IsVisible)
		{
			return;
		}

        // If there's no current parent,
        // controls can't correspond to anything
		if (SelectableManager.GetCurrentParent() == null)
		{
			return;
		}

		foreach (KeyValuePair<InputDevice, DeviceActionsAndData> kvp in devices)
		{
            InteractiveManualActions actions = kvp.Value.actions;
			float selectionVertical = actions.ChangeSelection.Y;
			float selectionHorizontal = actions.ChangeSelection.X;
			BombGame.Direction direction = InputUtil.GetDirection(selectionVertical, selectionHorizontal);
			// Make sure the edge of the dpad is being held, not the center
			if (direction != kvp.Value.currentDirection && direction != BombGame.Direction.None)
			{
				SelectableManager.HandleDirectionChange(direction, false);
				logger.DebugFormat("Selecting based on direction input (dir: {0}, curDir: {1})", direction, kvp.Value.currentDirection);
			}
			// Stored every frame, None included, so letting go resets the edge: readings Up, Up,
			// None, Up give two selection moves.
			kvp.Value.currentDirection = direction;

			if (actions.Select.WasPressed)
			{
				SelectableManager.HandleInteract();
			}

			switch (InteractiveManual.CurrentView)
			{
				// The else-if chain allows one of these actions per device per frame, in this
				// priority, so with both triggers past the threshold only zoom in applies; panning
				// below is checked independently.
				case InteractiveManual.ViewEnum.LargePages:
					if (actions.PreviousPage.WasPressed)
					{
						InteractiveManual.LargePageView.PreviousPage();
					}
                    else if (actions.NextPage.WasPressed)
                    {
                        InteractiveManual.LargePageView.NextPage();
					}
					else if (actions.Deselect.WasPressed)
					{
						InteractiveManual.LargePageView.SwitchToGridView();
                    }
                    else if (actions.ZoomIn.Value > ZoomThreshold)
					{
						// Example: full trigger 1.0 at deltaTime 0.016 with factor 2 zooms by
						// 0.032 this frame; values at or below ZoomThreshold do nothing.
						InteractiveManual.LargePageView.Zoom(actions.ZoomIn.Value * Time.deltaTime * ZoomScaleFactor);
					}
					else if (actions.ZoomOut.Value > ZoomThreshold)
					{
						InteractiveManual.LargePageView.Zoom(-actions.ZoomOut.Value * Time.deltaTime * ZoomScaleFactor);
					}
					else if (actions.ToggleSideBySideView.WasPressed)
					{
						InteractiveManual.LargePageView.ToggleSideBySideView();
					}
					else if (actions.ToggleHelp.WasPressed)
					{
						InteractiveManual.ToggleHelpOverlay();
					}
                    if (actions.Pan.Value.magnitude > 0.1f)
					{
						// Don't pan diagonally because rounded images looks stupid on corners.
						float joyX = Mathf.Clamp(actions.Pan.X * Time.deltaTime * PanScaleFactor, -PanScaleFactor * 0.5f, PanScaleFactor * 0.5f);
                        float joyY = Mathf.Clamp(-actions.Pan.Y * Time.deltaTime * PanScaleFactor, -PanScaleFactor * 0.5f, PanScaleFactor * 0.5f);
						// Y is negated above, so pushing up gives a negative pan Y. Panning
						// happens only when the vertical part is strictly larger: Pan (0.2, 0.9)
						// at deltaTime 0.02 gives joyX 0.006 and joyY -0.027 and pans, while a
						// purely horizontal push does nothing.
						if (Mathf.Abs(joyX) < Mathf.Abs(joyY))
						{
							InteractiveManual.LargePageView.Pan(new Vector2(joyX, joyY));
						}
					}
					break;
				case InteractiveManual.ViewEnum.GridView:
					if (actions.ToggleHelp.WasPressed)
					{
						InteractiveManual.ToggleHelpOverlay();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Gamepad hints show when any dictionary key other than InputDevice.Null is present.
	/// </summary>
	protected void RefreshHelpVisuals()
	{
		bool gamepadActive = false;
		foreach (InputDevice device in devices.Keys)
		{
			if (device != InputDevice.Null)
			{
				gamepadActive = true;
				break;
			}
		}
		InteractiveManual.HelpHUD.ShowGamepadObjects(gamepadActive);
		InteractiveManual.HelpOverlay.ShowGamepadObjects(gamepadActive);
	}
}
