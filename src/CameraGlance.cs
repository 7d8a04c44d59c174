/*
 * Eases an axis value toward a target clamped to [-1, 1] each frame, snapping to the target once
 * within the threshold.
 */
using UnityEngine;

public class CameraGlance
{
    protected static readonly float snapThreshold = 0.0001f;

    public static float CalculateAxis(float oldValue, float newValue, float baseRotateSpeed)
    {
        newValue = Mathf.Clamp(newValue, -1, 1);
        // Speed 5 at 0.02 s per frame gives t = 0.1, so 0 moves to 0.1 toward 1.
        float resultValue = Mathf.Lerp(oldValue, newValue, baseRotateSpeed * Time.deltaTime);
        resultValue = Mathf.Clamp(resultValue, -1, 1);

        //snap
        if (Mathf.Abs(newValue - resultValue) < snapThreshold) {
            resultValue = newValue;
        }

        return resultValue;
    }
}
