using System;
using System.Collections;
using Assets.Scripts.Manual;
using Assets.Scripts.VR;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public static class Util
    {
        /// <summary>
        /// Run with StartCoroutine: waits delay seconds of game time, then calls action.
        /// </summary>
        public static IEnumerator PerformDelegateAfterDelayRoutine(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        /// <summary>
        /// Run with StartCoroutine: calls action after the next Update.
        /// </summary>
        public static IEnumerator PerformDelegateAfterNextUpdate(Action action)
        {
            yield return null;
            action();
        }

        /// <summary>
        /// The mirrored view of a headset can stay blank after a settings change; switching the
        /// mirror off for a frame and back restores it.
        /// </summary>
        public static IEnumerator FixMirroringBug()
        {
            bool mirror = AbstractVRDevice.Instance.IsMirrorDisplay();
            AbstractVRDevice.Instance.SetMirrorDisplay(!mirror);
            yield return null;
            AbstractVRDevice.Instance.SetMirrorDisplay(mirror);
        }

        public static string GetManualVersionRequiredString()
        {
            return string.Format("Requires manual version {0}", ManualMetaData.BOMB_CLASSIFICATION);
        }

        /// <summary>
        /// Minutes, seconds and hundredths, e.g. 83.456 seconds gives "1:23.46".
        /// </summary>
        public static string GetResultsFormattedTimeRemaining(TimeSpan timeRemaining)
        {
            int centiseconds = Mathf.Min(Mathf.RoundToInt(timeRemaining.Milliseconds / 10f), 99);
            return string.Format("{0:D1}:{1:D2}.{2:D2}", (int)timeRemaining.TotalMinutes, timeRemaining.Seconds, centiseconds);
        }
    }
}
