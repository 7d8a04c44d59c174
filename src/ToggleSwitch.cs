/*
 * A switch that flips between two local rotations, animating each flip and reporting the new state
 * through OnToggle.
 */
using UnityEngine;

public class ToggleSwitch : InteractiveObject {
	public ToggleEvent OnToggle;
	public bool ToggleState { get; protected set; }

	public float OffStateYRotation = 0f;
	public float OnStateYRotation = 0f;
	public float OffStateXRotation = 0f;
	public float OnStateXRotation = 0f;
	public float OffStateZRotation = 30f;
	public float OnStateZRotation = -30f;

	public float AnimationTime = 0.1f;

	public void SetInitialState(bool isEnabled)
	{
		// Snaps straight to the pose, with no tween, sound or OnToggle event.
		ToggleState = isEnabled;
		if (ToggleState)
		{
			transform.localRotation = Quaternion.Euler(OnStateXRotation, OnStateYRotation, OnStateZRotation);
		}
		else
		{
			transform.localRotation = Quaternion.Euler(OffStateXRotation, OffStateYRotation, OffStateZRotation);
		}
	}

	public override void Interact()
	{
		Toggle();
		// Toggle runs first, so OnToggle fires before the base interaction handling.
		base.Interact();
	}

	[ContextMenu("Test Toggle")]
	public void Toggle()
	{
		ToggleState = !ToggleState;
		if (ToggleState)
		{
			LeanTween.rotateLocal(gameObject, new Vector3(OnStateXRotation, OnStateYRotation, OnStateZRotation), AnimationTime);
		}
		else
		{
			LeanTween.rotateLocal(gameObject, new Vector3(OffStateXRotation, OffStateYRotation, OffStateZRotation), AnimationTime);
		}

		if (OnToggle != null)
		{
			// Listeners receive the new state, true meaning on.
			OnToggle(ToggleState);
		}

		KTInputManager.Instance.AddInteractionPunch(transform.position, 1f, 0.75f, 0.3f);
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("press-in", transform, false);
	}
}
