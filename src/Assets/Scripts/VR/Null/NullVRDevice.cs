/*
 * VR device for running without a headset: it reports no HMD, no volume support, zero volume and
 * no mirroring, and ignores recenter and mirror requests.
 */
namespace Assets.Scripts.VR.Null
{
	public class NullVRDevice : AbstractVRDevice
	{
		public override bool IsHMDPresent() { return false; }
        public override void RecenterGameCamera() { }
        public override float GetDeviceResetOrientationTime() { return 0.1f; }
        public override bool IsVolumeControlSupported() { return false; }
        public override float GetVolumeLevel() { return 0f; }
        public override void SetMirrorDisplay(bool shouldMirror) { }
        public override bool IsMirrorDisplay() { return false; }
        
	}
}
