/*
 * Describes a haptic pulse as a curve plus repeat, time and intensity scales, and samples it into
 * an 8-bit Oculus haptics clip.
 */
using UnityEngine;

public class HapticCurve : ScriptableObject
{
    public AnimationCurve Curve;
    public int RepeatCount;
    public float OscillationsPerSecond;
    public float TimeScale = 1f;
    public int IntensityScale = 1;

    public float TotalDuration {
        get {
            float timeToLastKeyframe = Curve.keys[Curve.keys.Length - 1].time;
            // A last key at 0.5 s, RepeatCount 1 and TimeScale 2 give 0.5 * 2 / 2 = 0.5 seconds.
            return timeToLastKeyframe * (RepeatCount + 1) / TimeScale;
        }
    }

    public static OVRHapticsClip CreateOVRHapticsClipFromCurve(HapticCurve hapticCurve) {
        float duration = hapticCurve.TotalDuration;
        int hzPerClip = 320;

        // 320 samples per second, truncated, so 0.5 s gives 160 samples.
        int numClips = (int)(duration * hzPerClip);

        // 8-bit haptics samples.
        byte[] clipSamples = new byte[numClips];

        float timeBetweenKeyframes = duration / numClips;
        for (int i = 0; i < numClips; i++) {
            // Curve time is scaled back by TimeScale and multiplied by a cosine at
            // OscillationsPerSecond over i/320 seconds; negative results floor at 0.
            clipSamples[i] = (byte)Mathf.Max(0f, hapticCurve.Curve.Evaluate(timeBetweenKeyframes * i * hapticCurve.TimeScale) * Mathf.Cos(i * Mathf.PI * 2 / hzPerClip * hapticCurve.OscillationsPerSecond) * hapticCurve.IntensityScale);
        }

        return  new OVRHapticsClip(clipSamples, clipSamples.Length);
    }
}
