/*
 * Lists the axes and buttons a mod may query, plus three delegate slots taking one of them and a
 * controller number; the slots are null until assigned, so calling one earlier throws.
 */
using UnityEngine;

/// <summary>
/// Mod-kit gamepad reader; ModGamepad answers the queries from the input devices.
/// </summary>
public class KMGamepad : MonoBehaviour
{
	public enum AxisEnum
	{
		LeftStickHorizontal,
		LeftStickVertical,
		RightStickHorizontal,
		RightStickVertical,
		LeftTrigger,
		RightTrigger
	}

	public enum ButtonEnum
	{
		ButtonA,
		ButtonB,
		ButtonX,
		ButtonY,
		ButtonBumperLeft,
		ButtonBumperRight,
		ButtonStart,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight
	}

	public delegate float GetAxisValueDelegate(AxisEnum axis, int controller);
	public delegate bool GetButtonDelegate(ButtonEnum button, int controller);

	public GetAxisValueDelegate OnGetAxisValue;
	public GetButtonDelegate OnGetButtonDown;
	public GetButtonDelegate OnGetButtonUp;
}
