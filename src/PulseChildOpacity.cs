/*
 * Pulses the alpha of the active VertexColor and TextMeshPro children with chained LeanTween value
 * tweens. FadeIn rises to MaxOpacity and, when it finishes, starts FadeOut. FadeOut waits
 * FadeOutDelay, falls to MinOpacity and starts FadeIn again, looping until another state is set.
 * FadeOutAndStop fades to 0 in half the time and then settles in Idle, where no tween runs.
 */
using System;
using TMPro;
using UnityEngine;

public class PulseChildOpacity : MonoBehaviour
{
	public enum AnimationState
	{
		Idle,
		FadeIn,
		FadeOut,
		FadeOutAndStop
	}

	public float MinOpacity = 0.75f;

	public float MaxOpacity = 1f;

	public float AnimationTime = 0.5f;

	public float FadeOutDelay = 0.5f;

	private float opacity;

	protected AnimationState currentAnimationState;

	protected LTDescr currentAnim;

	protected bool paused;

	public float Opacity
	{
		get
		{
			return opacity;
		}
		set
		{
			opacity = value;
			// Children are looked up on every write, so newly added ones are included; inactive
			// ones are skipped because the default GetComponentsInChildren excludes them.
			VertexColor[] vertChildren = GetComponentsInChildren<VertexColor>();
			foreach (VertexColor vertexColor in vertChildren)
			{
				vertexColor.VertColor = new Color(vertexColor.VertColor.r, vertexColor.VertColor.g, vertexColor.VertColor.b, value);
			}
			TextMeshPro[] vectorTextChildren = GetComponentsInChildren<TextMeshPro>();
			foreach (TextMeshPro textMeshPro in vectorTextChildren)
			{
				textMeshPro.color = new Color(textMeshPro.color.r, textMeshPro.color.g, textMeshPro.color.b, value);
			}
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
		// Cancelling the previous tween first keeps only one tween, and so one callback chain,
		// alive at a time.
		if (currentAnim != null)
		{
			currentAnim.cancel();
			currentAnim = null;
		}
		switch (currentAnimationState)
		{
		case AnimationState.FadeIn:
			currentAnim = LeanTween.value(base.gameObject, UpdateOpacityTween, Opacity, MaxOpacity, AnimationTime).setEase(LeanTweenType.easeInOutQuad).setOnComplete((Action)delegate
			{
				SetAnimation(AnimationState.FadeOut);
			});
			break;
		case AnimationState.FadeOut:
			currentAnim = LeanTween.value(base.gameObject, UpdateOpacityTween, Opacity, MinOpacity, AnimationTime).setEase(LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay)
				.setOnComplete((Action)delegate
				{
					SetAnimation(AnimationState.FadeIn);
				});
			break;
		case AnimationState.FadeOutAndStop:
			// Example: with AnimationTime 0.5 and FadeOutDelay 0.5, the fade to 0 starts after 0.5
			// s and lasts 0.25 s.
			currentAnim = LeanTween.value(base.gameObject, UpdateOpacityTween, Opacity, 0f, AnimationTime / 2f).setEase(LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay)
				.setOnComplete((Action)delegate
				{
					SetAnimation(AnimationState.Idle);
				});
			break;
		}
	}

	protected void UpdateOpacityTween(float val)
	{
		if (!paused)
		{
			Opacity = val;
		}
	}
}
