/*
 * Turns drag or scroll input into smoothed yaw and pitch for the held object on behalf of
 * TouchControls. Start stores the starting angles as targets. Each update shifts the targets by
 * the input and eases the returned angles toward them. Stop records how much yaw the drag had not
 * yet reached, and Settle keeps easing yaw through that remainder while pitch returns to 0.
 * Callers pass the returned angles back in as the current ones on the next frame.
 */
using UnityEngine;
using Assets.Scripts.Settings;

public class TouchRotation
{
	protected static readonly float snapThreshold = 0.0001f;

	protected TouchControls mouseControls;

	protected bool isRotating;
	protected float targetYaw;
	protected float targetPitch;
	protected Vector3 lastMousePosition;

	protected float settleYawRemaining;

	public TouchRotation(TouchControls mouseControls)
	{
		this.mouseControls = mouseControls;
	}

	public void StartTouchRotation(float startYaw, float startPitch)
	{
		if (isRotating)
		{
			StopTouchRotation(startYaw);
		}

		isRotating = true;
		targetYaw = startYaw;
		targetPitch = startPitch;
		lastMousePosition = Input.mousePosition;
		settleYawRemaining = 0f;
	}

	public void StopTouchRotation(float currentYaw)
	{
		if (isRotating)
		{
			settleYawRemaining = targetYaw - currentYaw;
			isRotating = false;
		}
	}

	public void UpdateTouchRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch, out float yaw, out float pitch, bool rightButtonHeld)
	{
		if (!isRotating)
		{
			StartTouchRotation(currentYaw, currentPitch);
		}

		Vector3 diff;

		if (rightButtonHeld)
		{
			// Drag delta in screen heights: 108 pixels on a 1080-pixel-high screen gives 0.1,
			// which RotateAmountModifier then scales.
			diff = Input.mousePosition / Screen.height - lastMousePosition / Screen.height;
		}
		else
		{
			int direction = PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert ? -1 : 1;
			diff = new Vector3(Input.mouseScrollDelta.x * direction, -direction * Input.mouseScrollDelta.y, 0) * 2f / Screen.height;
		}

		targetYaw -= mouseControls.RotateAmountModifier * diff.x;
		targetPitch += mouseControls.RotateAmountModifier * diff.y * (reversePitch ? -1 : 1);

		targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
		yaw = Smooth(currentYaw, targetYaw);
		yaw = Mathf.Clamp(yaw, minYaw, maxYaw);

		targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
		pitch = Smooth(currentPitch, targetPitch);
		pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

		// Yaw and target shift together so the gap between them is kept: yaw 361 with target 365
		// becomes 1 and 5.
		if(yaw > 360)
		{
			yaw -= 360f;
			targetYaw -= 360f;
		}
		else if(yaw < 0)
		{
			yaw += 360f;
			targetYaw += 360f;
		}

		lastMousePosition = Input.mousePosition;
	}

	public void SettleTouchRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch, out float yaw, out float pitch)
	{
		if (isRotating)
		{
			StopTouchRotation(currentYaw);
		}

		targetYaw = currentYaw + settleYawRemaining;
		targetPitch = 0f;

		targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
		yaw = Smooth(currentYaw, targetYaw);

		// Keeps the part not yet reached so the next settle frame continues from it.
		settleYawRemaining = targetYaw - yaw;

		yaw = Mathf.Clamp(yaw, minYaw, maxYaw);

		targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
		pitch = Smooth(currentPitch, targetPitch);
		pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

		if (yaw > 360)
		{
			yaw -= 360f;
			targetYaw -= 360f;
		}
		else if (yaw < 0)
		{
			yaw += 360f;
			targetYaw += 360f;
		}
	}

	protected float Smooth(float currentValue, float targetValue)
	{
		// Mathf.Lerp clamps the factor to 0..1; with speed 10 at 0.016 s per frame, easing from 0
		// toward 10 gives 1.6.
		float nextValue = Mathf.Lerp(currentValue, targetValue, mouseControls.RotateSmoothingSpeed * Time.deltaTime);

		if (Mathf.Abs(targetValue - nextValue) < snapThreshold)
		{
			nextValue = targetValue;
		}

		return nextValue;
	}
}
