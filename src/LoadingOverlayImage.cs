/*
 * Update moves the children's transparency toward the target that FadeIn or FadeOut sets, working
 * through the required ChildTransparency.
 */
using UnityEngine;

/// <summary>
/// A loading picture that fades its children in and out over FadeTime seconds.
/// </summary>
[RequireComponent(typeof(ChildTransparency))]
public class LoadingOverlayImage : MonoBehaviour
{
	public float FadeTime = 0.5f;

	protected ChildTransparency childTransparency;
	protected float targetTransparency;

	protected void Awake()
	{
		childTransparency = GetComponent<ChildTransparency>();
	}

	public void FadeIn()
	{
		targetTransparency = 1f;
	}

	public void FadeOut()
	{
		targetTransparency = 0f;
	}

	protected void Update()
	{
		float transparency = childTransparency.Transparency;
		if (transparency != targetTransparency)
		{
			float step = Time.deltaTime / FadeTime;
			// The step is deltaTime / FadeTime, e.g. 0.1 / 0.5 = 0.2, and Min/Max stop it exactly
			// on the target so the check above then halts.
			childTransparency.Transparency = transparency < targetTransparency ? Mathf.Min(transparency + step, targetTransparency) : Mathf.Max(transparency - step, targetTransparency);
		}
	}
}
