/*
 * Fades every TextMeshPro, TextMesh and VertexColor beneath the object, inactive ones included, to
 * zero alpha with one tween each. A shared counter tracks finished tweens against the number
 * started, and the completion callback fires only when all of them are done; with no children it
 * fires at once. Pause halts the tweens and blocks colour writes. CancelAndComplete cancels
 * whatever still runs and completes immediately, leaving colours where they stopped.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuAnimateOutFadeChildren : MenuAnimateOutBase
{
	private List<LTDescr> Tweens = new List<LTDescr>();

	protected int onCompleteTargetCount;

	protected int onCompleteCurrentCount;

	protected bool paused;

	public override void AnimateOut(System.Action onComplete)
	{
		base.AnimateOut(onComplete);
		TextMeshPro[] vectorTextChildren = GetComponentsInChildren<TextMeshPro>(true);
		TextMesh[] textChildren = GetComponentsInChildren<TextMesh>(true);
		VertexColor[] vertChildren = GetComponentsInChildren<VertexColor>(true);
		onCompleteCurrentCount = 0;
		// Example: 2 TextMeshPro, 0 TextMesh and 3 VertexColor children give a target of 5, so the
		// fifth finished tween triggers completion.
		onCompleteTargetCount = vertChildren.Length + vectorTextChildren.Length + textChildren.Length;
		if (onCompleteTargetCount == 0)
		{
			TweenCompleted();
			return;
		}
		// Tweens is cleared before completing, so a later Pause or Resume does not touch finished
		// tweens.
		Action action = delegate
		{
			onCompleteCurrentCount++;
			if (onCompleteCurrentCount == onCompleteTargetCount)
			{
				Tweens.Clear();
				TweenCompleted();
			}
		};
		for (int i = 0; i < vectorTextChildren.Length; i++)
		{
			TextMeshPro child = vectorTextChildren[i];
			Color fromValue = child.color;
			Color toValue = child.color;
			toValue.a = 0f;
			child.color = fromValue;
			// Each child's tween shares the same action, so every finish advances the one counter.
			Tweens.Add(LeanTween.value(child.gameObject, fromValue, toValue, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					if (!paused)
					{
						child.color = newColor;
					}
				}));
		}
		for (int j = 0; j < textChildren.Length; j++)
		{
			TextMesh textChild = textChildren[j];
			Color color = textChild.color;
			Color textToValue = textChild.color;
			textToValue.a = 0f;
			textChild.color = color;
			Tweens.Add(LeanTween.value(textChild.gameObject, color, textToValue, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					if (!paused)
					{
						textChild.color = newColor;
					}
				}));
		}
		for (int k = 0; k < vertChildren.Length; k++)
		{
			VertexColor vertChild = vertChildren[k];
			Color vertColor = vertChild.VertColor;
			Color vertToValue = vertChild.VertColor;
			vertToValue.a = 0f;
			vertChild.VertColor = vertColor;
			Tweens.Add(LeanTween.value(vertChild.gameObject, vertColor, vertToValue, OutDuration).setDelay(OutDelay).setEase(TweenType)
				.setOnComplete(action)
				.setOnUpdate(delegate(Color newColor)
				{
					if (!paused)
					{
						vertChild.VertColor = newColor;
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

	public override void CancelAndComplete()
	{
		// Cancelled tweens never reach the counter; TweenCompleted is called directly instead, so
		// the callback still runs once.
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
