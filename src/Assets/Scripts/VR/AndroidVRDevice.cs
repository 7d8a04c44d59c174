/*
 * Android VR device that always reports a headset present and ignores recenter and mirror
 * requests. It reports mirroring from Unity's showDeviceView setting.
 */
using UnityEngine.VR;
using Assets.Scripts.VR;
using Assets.Scripts.VR.Null;
using Assets.Scripts.Platform;

namespace Assets.Scripts.VR
{
    public class AndroidVRDevice : AbstractVRDevice
    {
        public override bool IsHMDPresent() { return true; }
        public override void RecenterGameCamera() { }
        public override float GetDeviceResetOrientationTime() { return 0.1f; }
        public override void SetMirrorDisplay(bool shouldMirror) { }
        public override bool IsMirrorDisplay() { return VRSettings.showDeviceView; }
    }
}
