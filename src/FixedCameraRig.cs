/*
 * Non-VR camera rig whose centre camera follows the current room's camera animator every frame. It
 * can glance by turning separate yaw and pitch transforms. Initialize spawns a second camera from
 * a prefab that survives scene loads, and OnDestroy removes it. Holdable moves set the animator's
 * Holdable integer, so they only take effect once Update has found an animator.
 */
using UnityEngine;

public class FixedCameraRig : AbstractCameraRig
{
	/// <summary>
	/// Glance angle at full input. Rotate scales it by the input, so 0.5 gives 22.5 degrees.
	/// </summary>
	public float MaxRotationDegrees = 45.0f;

	public bool AllowGlance = true;

	public Camera NonVROrthoCameraPrefab;

	public Camera CenterCamera;
	public Transform YawControl;
	public Transform PitchControl;
	public Transform AnimationRotationControl;

	private Camera nonVROrthoCamera;
	
	private Animator CameraAnimator = null;

	public override void Initialize() {
		base.Initialize();
        
		CenterCamera.GetComponent<Camera>().enabled = true;

		nonVROrthoCamera = Instantiate(NonVROrthoCameraPrefab, Vector3.zero, Quaternion.identity) as Camera;
		nonVROrthoCamera.transform.localScale = Vector3.one;
		// Places the camera behind the origin by one near-clip distance plus 0.1; for example, a
		// near plane of 0.3 gives z = -0.4.
		nonVROrthoCamera.transform.localPosition = new Vector3(0,0,-1.0f * nonVROrthoCamera.nearClipPlane - 0.1f);
		GameObject.DontDestroyOnLoad(nonVROrthoCamera.gameObject);
	}

	public override Vector3 GetForward() {
		return CenterCamera.transform.forward;
	}

	public override Transform GetActiveCenterTransform() {
		return CenterCamera.transform;
	}

	public override Camera GetMainCamera() {
		return CenterCamera;
	}

	private void Update() {
		Debug.DrawRay(transform.position, transform.forward);

		// Each check guards the next, so with no room or room animator the rig keeps its last pose
		// and animator.
		if (SceneManager.Instance != null) 
			if( SceneManager.Instance.CurrentRoom != null )
				if (SceneManager.Instance.CurrentRoom.CameraAnimator != null) {
			CameraAnimator = SceneManager.Instance.CurrentRoom.CameraAnimator.GetComponent<Animator>();
			this.transform.position = SceneManager.Instance.CurrentRoom.CameraAnimator.transform.position;
			AnimationRotationControl.localRotation = SceneManager.Instance.CurrentRoom.CameraAnimator.transform.localRotation;
		}
	}

	public override bool SupportsCameraGlance() {
		return AllowGlance;
	}

	public override void Rotate(float horizontalValue, float verticalValue) {
		base.Rotate(horizontalValue, verticalValue);

		if (AllowGlance) {
			// Horizontal input drives yaw and vertical input drives pitch on separate transforms;
			// an input of 0 restores the forward view.
			YawControl.localRotation = Quaternion.Euler(0, MaxRotationDegrees * horizontalValue, 0);
			PitchControl.localRotation = Quaternion.Euler (MaxRotationDegrees * verticalValue, 0,0);
		}
	}

	public override void MoveToHoldableTarget(HoldableTarget hTarget) {
		if (CameraAnimator != null) {
			CameraAnimator.SetInteger("Holdable", hTarget.AnimationIndex);
		}
	}

	public override void MoveToDefault() {
		if (CameraAnimator != null) {
			CameraAnimator.SetInteger("Holdable", 0);
		}
	}

	protected void OnDestroy() {
		if( nonVROrthoCamera != null ) {
			Destroy(nonVROrthoCamera.gameObject);
		}
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay () {
		return null;
	}
}
