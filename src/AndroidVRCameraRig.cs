/*
 * Android camera rig that serves an inspector-assigned camera object. On Initialize it sets render
 * scale to 1 and stops the screen from sleeping.
 */
using UnityEngine;

public class AndroidVRCameraRig : AbstractCameraRig
{
	public GameObject CameraObject;
	public MirroredDisplayOverlay MirroredDisplayOverlay;

	private GazeControls gazeControls;
	
	public override void Initialize() {
		UnityEngine.VR.VRSettings.renderScale = 1.0f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	public override Vector3 GetForward() {
		// Always the world forward axis, not the camera's current facing.
		return Vector3.forward;
	}
	
	public override Transform GetActiveCenterTransform() {
		return CameraObject.transform;
	}
	
	public override Camera GetMainCamera() {
		return this.CameraObject.GetComponent<Camera>();
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay () {
		return this.MirroredDisplayOverlay;
	}

	public void ResetOrigin() {
	}

	public override void AddGazeControls( GazeControls gazeControls ) {
		this.gazeControls = gazeControls;
		// Unlike the base class, this parents gaze controls to the rig itself rather than the
		// camera, and keeps a reference to them.
		gazeControls.gameObject.transform.parent = this.transform;
		gazeControls.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		gazeControls.gameObject.transform.localRotation = Quaternion.identity;
	}
}
