/*
 * Loops the alpha of the backing's own VertexColor between MinOpacity and MaxOpacity. Each tween
 * covers the full range whatever the current alpha is. The update handler reverses direction once
 * a value comes within 0.01 of either end, so the loop is driven by the values themselves rather
 * than by completion callbacks.
 */
using UnityEngine;

public class VerificationDigitBacking : MonoBehaviour
{
	public enum AnimationState
	{
		Idle,
		FadeIn,
		FadeOut
	}

	public float MinOpacity = 0.25f;

	public float MaxOpacity = 1f;

	protected float animationTime = 1f;

	protected AnimationState currentAnimationState;

	protected LTDescr currentAnim;

	protected bool paused;

	public float Opacity
	{
		set
		{
			VertexColor component = GetComponent<VertexColor>();
			component.VertColor = new Color(component.VertColor.r, component.VertColor.g, component.VertColor.b, value);
		}
	}

	public void Resume()
	{
		paused = false;
		if (currentAnim != null)
		{
			currentAnim.resume();
		}
	}

	public void Pause()
	{
		paused = true;
		if (currentAnim != null)
		{
			currentAnim.pause();
		}
	}

	public void SetAnimation(AnimationState newState)
	{
		currentAnimationState = newState;
		if (currentAnim != null)
		{
			currentAnim.cancel();
			currentAnim = null;
		}
		switch (currentAnimationState)
		{
		case AnimationState.FadeIn:
			currentAnim = LeanTween.value(base.gameObject, UpdateOpacityTween, MinOpacity, MaxOpacity, animationTime).setEase(LeanTweenType.easeOutQuint);
			break;
		case AnimationState.FadeOut:
			currentAnim = LeanTween.value(base.gameObject, UpdateOpacityTween, MaxOpacity, MinOpacity, animationTime).setEase(LeanTweenType.easeOutQuint);
			break;
		}
	}

	protected void UpdateOpacityTween(float val)
	{
		if (!paused)
		{
			Opacity = val;
			// Example: with MinOpacity 0.25, any value below 0.26 starts a new FadeIn, which
			// cancels the tween that produced it; while paused, no value is checked.
			if (val < MinOpacity + 0.01f)
			{
				SetAnimation(AnimationState.FadeIn);
			}
			if (val > MaxOpacity - 0.01f)
			{
				SetAnimation(AnimationState.FadeOut);
			}
		}
	}
}
