/*
 * Oculus camera rig built on an OVRCameraRig. The centre eye anchor supplies the centre transform
 * and forward direction, and Camera.main is the main camera. Initialize turns off the occlusion
 * mesh and, when motion control is supported, spawns touch controller prefabs under the left and
 * right hand anchors.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.VR.Oculus;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;

public class KTOVRCameraRig : AbstractCameraRig
{
	public OVRCameraRig OVRCameraRig;
	/// <summary>
	/// Stays null unless Initialize ran with motion control supported; KTOVRDevice checks for null
	/// before reading it.
	/// </summary>
	public List<KTOculusTouchDevice> TouchDevices { get; protected set; }
    public MirroredDisplayOverlay MirroredDisplayOverlay;

	public override void Initialize() {
		base.Initialize();
		OVRPlugin.occlusionMesh = false;

		// --------------------------
		// Instantiate The Touch Controllers
		// --------------------------
		if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Motion)) {
			
			GameObject leftTouchObject = Instantiate(Resources.Load("Oculus/Prefabs/LeftTouchController"), OVRCameraRig.leftHandAnchor) as GameObject;
			GameObject rightTouchObject = Instantiate(Resources.Load("Oculus/Prefabs/RightTouchController"), OVRCameraRig.rightHandAnchor) as GameObject;

			TouchDevices = new List<KTOculusTouchDevice> ();
			TouchDevices.Add(leftTouchObject.GetComponent<KTOculusTouchDevice>());
			TouchDevices.Add(rightTouchObject.GetComponent<KTOculusTouchDevice>());
		}
	}

	public override Vector3 GetForward() {
		// Rotates world forward by the eye anchor's rotation, giving the direction the headset
		// faces.
		return OVRCameraRig.centerEyeAnchor.rotation * Vector3.forward;
	}
	
	public override Transform GetActiveCenterTransform() {
		return OVRCameraRig.centerEyeAnchor.transform;
	}
	
	public override Camera GetMainCamera() {
		return Camera.main;
	}
	
	public override MirroredDisplayOverlay GetMirroredDisplayOverlay () {
		return this.MirroredDisplayOverlay;
	}

	public override void ConfigureForRoomScale() {
		// Room scale measures tracking from the floor rather than from eye level.
		OVRManager.instance.trackingOriginType = OVRManager.TrackingOrigin.FloorLevel;
	}

	public override bool IgnorePlayerControllerHeight() {
		// Player controller height is ignored whenever input is in motion control mode.
		return KTInputManager.Instance.IsMotionControlMode();
	}
}
