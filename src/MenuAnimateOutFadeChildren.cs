using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Fades the alpha of every TextMeshPro, TextMesh and VertexColor child, inactive ones included, to
/// zero, and completes once when all fades end.
/// </summary>
public class MenuAnimateOutFadeChildren : MenuAnimateOutBase
{
	private List<LTDescr> Tweens = new List<LTDescr>();

	protected int onCompleteTargetCount;

	protected int onCompleteCurrentCount;

	protected bool paused;

	public override void AnimateOut(System.Action onComplete)
	{
		base.AnimateOut(onComplete);
		TextMeshPro[] componentsInChildren = GetComponentsInChildren<TextMeshPro>(true);
		TextMesh[] componentsInChildren2 = GetComponentsInChildren<TextMesh>(true);
		VertexColor[] componentsInChildren3 = GetComponentsInChildren<VertexColor>(true);
		onCompleteCurrentCount = 0;
		// One completion per tween; with 2 texts and 3 vertex colours the handler fires on the
		// fifth callback.
		onCompleteTargetCount = componentsInChildren3.Length + componentsInChildren.Length + componentsInChildren2.Length;
		// Nothing to fade: complete at once, or the handler would never be called.
		if (onCompleteTargetCount == 0)
		{
			TweenCompleted();
			return;
		}
		// Shared by every tween; the target count must be set before any tween can finish.
		Action action = delegate
		{
			onCompleteCurrentCount++;
			if (onCompleteCurrentCount == onCompleteTargetCount)
			{
				Tweens.Clear();
				TweenCompleted();
			}
		};
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			TextMeshPro child = componentsInChildren[i];
			Color fromValue = child.color;
			Color toValue = child.color;
			toValue.a = 0f;
			child.color = fromValue;
			Tweens.Add(LeanTween.value(child.gameObject, fromValue, toValue, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					// Paused tweens still run their update callbacks, so colours are written only
					// while not paused.
					if (!paused)
					{
						child.color = newColor;
					}
				}));
		}
		for (int j = 0; j < componentsInChildren2.Length; j++)
		{
			TextMesh child2 = componentsInChildren2[j];
			Color color = child2.color;
			Color toValue2 = child2.color;
			toValue2.a = 0f;
			child2.color = color;
			Tweens.Add(LeanTween.value(child2.gameObject, color, toValue2, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					if (!paused)
					{
						child2.color = newColor;
					}
				}));
		}
		for (int k = 0; k < componentsInChildren3.Length; k++)
		{
			VertexColor child3 = componentsInChildren3[k];
			Color vertColor = child3.VertColor;
			Color toValue3 = child3.VertColor;
			toValue3.a = 0f;
			child3.VertColor = vertColor;
			Tweens.Add(LeanTween.value(child3.gameObject, vertColor, toValue3, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					if (!paused)
					{
						child3.VertColor = newColor;
					}
				}));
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

	/// <summary>
	/// Clears the list and completes directly, without waiting for the per-tween counter.
	/// </summary>
	public override void CancelAndComplete()
	{
		foreach (LTDescr tween in Tweens)
		{
			if (LeanTween.isTweening(tween.uniqueId))
			{
				tween.cancel();
			}
		}
		Tweens.Clear();
		TweenCompleted();
	}
}
