/*
 * Answers KMGamepad's axis and button queries by reading InControl devices through KTInputManager.
 * Awake subscribes three handlers to the KMGamepad on the same object, so that component must be
 * present when this one wakes. Controller 0 means the current device, and 1 to N pick
 * second-screen devices. Any other index, or an unmapped axis or button, gives 0 or false.
 */
using System;
using UnityEngine;

public class ModGamepad : MonoBehaviour
{
	void Awake()
	{
		var gamepad = GetComponent<KMGamepad>();
		gamepad.OnGetAxisValue += GetAxisValue;
		gamepad.OnGetButtonDown += GetButtonDown;
		gamepad.OnGetButtonUp += GetButtonUp;
	}

	/// <summary>
	/// For example, LeftTrigger on controller 0 returns the current device's LeftTrigger value. An
	/// unmapped axis returns 0.
	/// </summary>
	private float GetAxisValue(KMGamepad.AxisEnum axis, int controller)
	{
		var device = GetDevice(controller);
		if (device == null)
			return 0;

		switch (axis)
		{
			case KMGamepad.AxisEnum.LeftStickHorizontal: return device.LeftStickX;
			case KMGamepad.AxisEnum.LeftStickVertical: return device.LeftStickY;
			case KMGamepad.AxisEnum.RightStickHorizontal: return device.RightStickX;
			case KMGamepad.AxisEnum.RightStickVertical: return device.RightStickY;
			case KMGamepad.AxisEnum.LeftTrigger: return device.LeftTrigger;
			case KMGamepad.AxisEnum.RightTrigger: return device.RightTrigger;
			default: return 0;
		}
	}

	/// <summary>
	/// Controller 2 maps to CurrentSecondScreenDevices[1]. Negative numbers, and numbers past the
	/// list's count, return null.
	/// </summary>
	private InControl.InputDevice GetDevice(int controller)
	{
		if (controller == 0)
		{
			return KTInputManager.CurrentDevice;
		}
		else if (controller > 0 && controller <= KTInputManager.CurrentSecondScreenDevices.Count)
		{
			return KTInputManager.CurrentSecondScreenDevices[controller - 1];
		}

		return null;
	}

    /// <summary>
    /// Reads the control's WasPressed flag on the chosen device, or returns false when there is no
    /// device.
    /// </summary>
    private bool GetButtonDown(KMGamepad.ButtonEnum button, int controller)
    {
        var device = GetDevice(controller);
        if (device == null)
            return false;

        var inControlButton = GetButton(button);
        return device.GetControl(inControlButton).WasPressed;
    }

	/// <summary>
	/// Same path as GetButtonDown, but reads WasReleased.
	/// </summary>
	private bool GetButtonUp(KMGamepad.ButtonEnum button, int controller)
	{
		var device = GetDevice(controller);
		if (device == null)
			return false;

		var inControlButton = GetButton(button);
		return device.GetControl(inControlButton).WasReleased;
	}

	/// <summary>
	/// Start maps to Command, and A, B, X and Y map to Action1 through Action4. Unlisted buttons
	/// map to None.
	/// </summary>
	protected InControl.InputControlType GetButton(KMGamepad.ButtonEnum button)
	{
		switch (button)
		{
			case KMGamepad.ButtonEnum.ButtonA: return InControl.InputControlType.Action1;
			case KMGamepad.ButtonEnum.ButtonB: return InControl.InputControlType.Action2;
			case KMGamepad.ButtonEnum.ButtonX: return InControl.InputControlType.Action3;
			case KMGamepad.ButtonEnum.ButtonY: return InControl.InputControlType.Action4;
			case KMGamepad.ButtonEnum.ButtonBumperLeft: return InControl.InputControlType.LeftBumper;
			case KMGamepad.ButtonEnum.ButtonBumperRight: return InControl.InputControlType.RightBumper;
			case KMGamepad.ButtonEnum.ButtonStart: return InControl.InputControlType.Command;
			case KMGamepad.ButtonEnum.DPadUp: return InControl.InputControlType.DPadUp;
			case KMGamepad.ButtonEnum.DPadDown: return InControl.InputControlType.DPadDown;
			case KMGamepad.ButtonEnum.DPadLeft: return InControl.InputControlType.DPadLeft;
			case KMGamepad.ButtonEnum.DPadRight: return InControl.InputControlType.DPadRight;
			default: return InControl.InputControlType.None;
		}
	}
}
