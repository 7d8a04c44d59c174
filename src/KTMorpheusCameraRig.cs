/*
 * Camera rig that finds the first child Camera on Initialize and serves it as both the main camera
 * and the centre transform, with forward fixed to the world axis.
 */
using UnityEngine;

public class KTMorpheusCameraRig : AbstractCameraRig
{
	protected Camera vrCamera;

	public MirroredDisplayOverlay MirroredDisplayOverlay;

	public override void Initialize() {
		base.Initialize();
		
		vrCamera = GetComponentInChildren<Camera>();
	}

	public override Vector3 GetForward() {
		return Vector3.forward;
	}
	
	public override Transform GetActiveCenterTransform() {
		return vrCamera.transform;
	}
	
	public override Camera GetMainCamera() {
		return vrCamera;
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay () {
		return this.MirroredDisplayOverlay;
	}
}
