/*
 * Oculus VR device that answers through Unity's VR settings and OVRManager. Recentering happens
 * only when a headset is present and the platform is in VR mode. Mirroring reads and writes
 * showDeviceView, and tracked controllers come from the touch devices of the scene's
 * KTOVRCameraRig.
 */
using UnityEngine;
using Assets.Scripts.VR;
using Assets.Scripts.Platform;
using UnityEngine.VR;
using System.Collections.Generic;

namespace Assets.Scripts.VR.Oculus
{
	public class KTOVRDevice : AbstractVRDevice
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTOVRDevice));

		/// <summary>
		/// Unity VR must be enabled and OVRManager must also detect a headset.
		/// </summary>
		public override bool IsHMDPresent() { return VRSettings.enabled && OVRManager.isHmdPresent; }
		public override void RecenterGameCamera() {
			if (IsHMDPresent() && AbstractPlatformUtil.Instance.IsVRMode()) {
				OVRManager.display.RecenterPose ();
			}
		}
        public override float GetDeviceResetOrientationTime() { return 0.1f; }
		public override bool IsVolumeControlSupported() { return false; }
        public override float GetVolumeLevel() { return OVRManager.volumeLevel; }

		public override void SetMirrorDisplay(bool shouldMirror) {
			// Logs the requested value alongside the current one before changing it.
			logger.InfoFormat ("SetMirrorDisplay({0}) [showDeviceView currently {1}]", shouldMirror, VRSettings.showDeviceView);

			VRSettings.showDeviceView = shouldMirror;
		}

		public override bool IsMirrorDisplay() { 
			return VRSettings.showDeviceView; 
		}

		public override List<KTTrackedController> GetTrackedControllers() { 
			List<KTTrackedController> trackedControllers = new List<KTTrackedController>();

			KTOVRCameraRig cameraRig = GetCameraRig();
			// With no rig, or a rig whose TouchDevices was never set because motion control was
			// unsupported, the returned list stays empty.
			if( cameraRig != null ) {
				List<KTOculusTouchDevice> touchDeviceList = cameraRig.TouchDevices;
				if( touchDeviceList != null ) {
					foreach( KTOculusTouchDevice touchDevice in touchDeviceList ) {
						trackedControllers.Add( touchDevice.GetComponent<KTTrackedController>() );
					}
				}
			}
			return trackedControllers;
		}

		protected KTOVRCameraRig GetCameraRig() {
			// Prefers the rig under the player controller, and falls back to a scene-wide search
			// when there is no SceneManager.
			if (SceneManager.Instance != null) {
				return SceneManager.Instance.PlayerController.GetComponentInChildren<KTOVRCameraRig>();
			} else {
				return GameObject.FindObjectOfType<KTOVRCameraRig>();
			}
		}
	}
}
