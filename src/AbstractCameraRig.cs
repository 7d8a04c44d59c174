/*
 * Base camera rig that concrete rigs extend to supply the forward direction, centre transform,
 * main camera and mirrored overlay. Glance, rotation, holdable moves and room-scale setup are
 * optional and default to doing nothing.
 */
using UnityEngine;
using Assets.Scripts.VR;

public abstract class AbstractCameraRig : MonoBehaviour
{
	public virtual void Initialize() {}

	public virtual bool SupportsCameraGlance() {
		return false;
	}

	public abstract Vector3 GetForward();
	public abstract Transform GetActiveCenterTransform();
	public abstract Camera GetMainCamera();
	public abstract MirroredDisplayOverlay GetMirroredDisplayOverlay();

	public virtual void Rotate(float horizontalValue, float verticalValue) { }

	public virtual void MoveToHoldableTarget(HoldableTarget rotationVector) { }
	public virtual void MoveToDefault() { }

	public virtual void AddGazeControls(GazeControls gazeControls) {
		// Parents the gaze controls to the active centre transform and zeroes their local pose, so
		// they follow that transform exactly.
		gazeControls.gameObject.transform.parent = GetActiveCenterTransform();
		gazeControls.gameObject.transform.localPosition = Vector3.zero;
		gazeControls.gameObject.transform.localRotation = Quaternion.identity;
	}

	public virtual void ConfigureForRoomScale() { }
	public virtual bool IgnorePlayerControllerHeight() { return false; }

}
