/*
 * Fades in every TextMeshPro, TextMesh and VertexColor under this object, inactive ones included.
 * Each goes from zero alpha to its current color, or to an override alpha. Every fade's completion
 * bumps a shared counter, and when it reaches the tween count both lists are cleared and the base
 * callback fires. Recorded setters let CancelAndComplete jump straight to the end colors.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuAnimateInFadeChildren : MenuAnimateInBase
{
	public bool OverrideTargetAlpha = false;
	public float OverrideTargetAlphaValue = 0f;

	/// <summary>
	/// Tweens and TargetSetters get one entry per child and are cleared together.
	/// </summary>
	private List<LTDescr> Tweens = new List<LTDescr>();
	private List<System.Action> TargetSetters = new List<System.Action>();

	protected int onCompleteTargetCount;
	protected int onCompleteCurrentCount;

	protected bool paused;

	public override void AnimateIn(System.Action onComplete)
	{
		base.AnimateIn(onComplete);

		TextMeshPro[] vectorTextChildren = GetComponentsInChildren<TextMeshPro>(true);
		TextMesh[] textChildren = GetComponentsInChildren<TextMesh>(true);
		VertexColor[] vertChildren = GetComponentsInChildren<VertexColor>(true);

		onCompleteCurrentCount = 0;
		// For example, 2 TextMeshPro, 1 TextMesh and 3 VertexColor children give 6, and the sixth
		// completion finishes the animation.
		onCompleteTargetCount = vertChildren.Length + vectorTextChildren.Length + textChildren.Length;

		// With no children nothing would ever complete, so the callback is fired immediately.
		if (onCompleteTargetCount == 0)
		{
			TweenCompleted();
		}
		else
		{
			// Every time an effect completes, add one. When we have the same amount of completed callbacks as origional animations
			// Then the animation is done and we can call back to the callbacker
			System.Action tweenComplete = () =>
			{
				onCompleteCurrentCount++;
				if (onCompleteCurrentCount == onCompleteTargetCount)
				{
					Tweens.Clear();
					TargetSetters.Clear();
					TweenCompleted();
				}
			};

			for (int x = 0; x < vectorTextChildren.Length; x++)
			{
				TextMeshPro child = vectorTextChildren[x];
				Color targetValue = child.color;

				// Only alpha is overridden; a value of 0.5 fades each child to half opacity
				// whatever its authored alpha.
				if (OverrideTargetAlpha)
				{
					targetValue.a = OverrideTargetAlphaValue;
				}

				// The child is made transparent right away, so it stays hidden during InDelay.
				Color startColor = targetValue;
				startColor.a = 0f;
				child.color = startColor;
				// child and targetValue are declared inside the loop, so each closure keeps its
				// own child and color.
				TargetSetters.Add(() => child.color = targetValue);
				Tweens.Add(LeanTween.value(child.gameObject, startColor, targetValue, InDuration).setDelay(InDelay).setEase(TweenType).setOnComplete(tweenComplete).setOnUpdate(delegate (Color newColor)
				{
					// While paused, incoming values are also dropped, not just the tween paused.
					if (!paused)
					{
						child.color = newColor;
					}
				}));
			}

			for (int x = 0; x < textChildren.Length; x++)
			{
				TextMesh child = textChildren[x];
				Color targetValue = child.color;

				if (OverrideTargetAlpha)
				{
					targetValue.a = OverrideTargetAlphaValue;
				}

				Color startColor = targetValue;
				startColor.a = 0f;
				child.color = startColor;
				TargetSetters.Add(() => child.color = targetValue);
				Tweens.Add(LeanTween.value(child.gameObject, startColor, targetValue, InDuration).setDelay(InDelay).setEase(TweenType).setOnComplete(tweenComplete).setOnUpdate(delegate (Color newColor)
				{
					if (!paused)
					{
						child.color = newColor;
					}
				}));
			}

			for (int x = 0; x < vertChildren.Length; x++)
			{
				VertexColor child = vertChildren[x];
				Color targetValue = child.VertColor;

				if (OverrideTargetAlpha)
				{
					targetValue.a = OverrideTargetAlphaValue;
				}

				Color startColor = targetValue;
				startColor.a = 0f;
				child.VertColor = startColor;
				TargetSetters.Add(() => child.VertColor = targetValue);
				Tweens.Add(LeanTween.value(child.gameObject, startColor, targetValue, InDuration).setDelay(InDelay).setEase(TweenType).setOnComplete(tweenComplete).setOnUpdate(delegate (Color newColor)
				{
					if (!paused)
					{
						child.VertColor = newColor;
					}
				}));
			}
		}
	}

	public override void Pause()
	{
		if (Tweens != null)
		{
			foreach (LTDescr tween in Tweens)
			{
				tween.pause();
			}
		}

		paused = true;
	}

	public override void Resume()
	{
		if (Tweens != null)
		{
			foreach (LTDescr tween in Tweens)
			{
				tween.resume();
			}
		}
		paused = false;
	}

	public override void CancelAndComplete()
	{
		foreach (LTDescr tween in Tweens)
		{
			// Only tweens LeanTween still reports as running, looked up by unique id, are
			// canceled.
			if (LeanTween.isTweening(tween.uniqueId))
			{
				tween.cancel();
			}
		}

		// Canceled tweens do not run their completion, so the counter is bypassed. Each child is
		// set to its final color and TweenCompleted is called directly.
		foreach (System.Action setTarget in TargetSetters)
		{
			setTarget();
		}

		Tweens.Clear();
		TargetSetters.Clear();
		TweenCompleted();
	}
}
