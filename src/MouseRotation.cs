using UnityEngine;
using Assets.Scripts.Settings;

/// <summary>
/// Abstraction of the mouse interactions with a holdable rotating.
/// 
/// The concepts used for these mouse interactions are:
/// 
/// Yaw - the Z-axis rotation of the held object.
/// Pitch - the X-axis rotation of the held object. Only applies in certain situations.
/// 
/// When the right mouse button (or touchpad two fingers) is held down, it applies pitch and yaw every mouse movement received.
/// 
/// Otherwise, the there is no way for the user to rotate. The object would go back to a neutral state.
/// </summary>
public class MouseRotation
{
    /// <summary>
    /// Smoothing snaps to the target once it is closer than this, so the lerp does not approach the
    /// target endlessly.
    /// </summary>
    protected static readonly float snapThreshold = .0001f;
    protected MouseControls mouseControls;
    protected bool isRotating;
    protected float targetYaw;
    protected float targetPitch;
    protected Vector3 lastMousePosition;
    protected float settleYawRemaining;

    public MouseRotation(MouseControls mouseControls)
    {
        this.mouseControls = mouseControls;
    }

    /// <summary>
    /// Restarting while already rotating first records the leftover yaw through StopMouseRotation.
    /// </summary>
    public void StartMouseRotation(float startYaw, float startPitch)
    {
        if (isRotating)
        {
            StopMouseRotation(startYaw);
        }
        isRotating = true;
        targetYaw = startYaw;
        targetPitch = startPitch;
        lastMousePosition = Input.mousePosition;
        settleYawRemaining = 0f;
    }

    public void StopMouseRotation(float currentYaw)
    {
        if (isRotating)
        {
            // The yaw not yet reached when the drag ends is kept, so SettleMouseRotation can still
            // glide through it.
            settleYawRemaining = targetYaw - currentYaw;
            isRotating = false;
        }
    }

    public void UpdateMouseRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch,  out float yaw, out float pitch, bool rightButtonHeld)
    {
        if (!isRotating)
        {
            StartMouseRotation(currentYaw, currentPitch);
        }
        
        Vector3 mouseMovement;
        
        if (rightButtonHeld)
        {
            // Dividing by screen height makes drag distance independent of resolution.
            mouseMovement = Input.mousePosition / Screen.height - lastMousePosition / Screen.height;
        }
        else
        {
            int invertPitchAdjust = PlayerSettingsManager.Instance.PlayerSettings.TouchpadInvert ? -1 : 1;
            // Scroll deltas are doubled and scaled the same way as mouse movement; TouchpadInvert
            // flips both axes.
            mouseMovement = new Vector3(Input.mouseScrollDelta.x * invertPitchAdjust,
                              -invertPitchAdjust*Input.mouseScrollDelta.y, 0) * 2 / Screen.height;
        }

        // Multiply by -1 due to this being a left-handed coordinate system.
        targetYaw -= mouseControls.RotateAmountModifier * mouseMovement.x;

        targetPitch += mouseControls.RotateAmountModifier * mouseMovement.y * (reversePitch ? -1 : 1);

        targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
        yaw = Smooth(currentYaw, targetYaw);
        yaw = Mathf.Clamp(yaw, minYaw, maxYaw);
        targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
        pitch = Smooth(currentPitch, targetPitch);
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        // Wraps yaw into 0..360 by a single turn, and shifts the target by the same amount so the
        // smoothing gap is kept.
        if (yaw > 360)
        {
            yaw -= 360;
            targetYaw -= 360;
        }
        else if (yaw < 0)
        {
            yaw += 360;
            targetYaw += 360;
        }

        lastMousePosition = Input.mousePosition;
    }

    public void SettleMouseRotation(float currentYaw, float currentPitch, bool reversePitch, float minYaw, float maxYaw, float minPitch, float maxPitch,  out float yaw, out float pitch)
    {
        if (isRotating)
        {
            StopMouseRotation(currentYaw);
        }

        // Settling continues the leftover yaw while pitch returns toward 0.
        targetYaw = currentYaw + settleYawRemaining;
        targetPitch = 0;

        targetYaw = Mathf.Clamp(targetYaw, minYaw, maxYaw);
        yaw = Smooth(currentYaw, targetYaw);
        // What remains after this frame's step carries into the next settle.
        settleYawRemaining = targetYaw - yaw;

        yaw = Mathf.Clamp(yaw, minYaw, maxYaw);
        targetPitch = Mathf.Clamp(targetPitch, minPitch, maxPitch);
        pitch = Smooth(currentPitch, targetPitch);
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        if (yaw > 360)
        {
            yaw -= 360;
            targetYaw -= 360;
        }
        else if (yaw < 0)
        {
            yaw += 360;
            targetYaw += 360;
        }
    }

    protected float Smooth(float currentValue, float targetValue)
    {
        // The lerp factor is clamped to 1, so a large speed times deltaTime jumps straight to the
        // target.
        float smoothValue = Mathf.Lerp(currentValue, targetValue, mouseControls.RotateSmoothingSpeed * Time.deltaTime);

        if (Mathf.Abs(targetValue - smoothValue) < snapThreshold)
        {
            smoothValue = targetValue;
        }

        return smoothValue;
    }
}
