/*
 * Shrinks the object from its current scale to zero, then fires the base completion callback.
 */
using System;
using UnityEngine;

public class MenuAnimateOutLocalScaleDefaultEase : MenuAnimateOutBase
{
	protected LTDescr tween;

	public override void AnimateOut(System.Action onComplete)
	{
		base.AnimateOut(onComplete);
		tween = LeanTween.scale(base.gameObject, Vector3.zero, OutDuration).setDelay(OutDelay).setEase(TweenType)
			.setOnComplete((Action)delegate
			{
				tween = null;
				TweenCompleted();
			});
	}

	public override void Pause()
	{
		if (tween != null)
		{
			tween.pause();
		}
	}

	public override void Resume()
	{
		if (tween != null)
		{
			tween.resume();
		}
	}

	public override void CancelAndComplete()
	{
		if (tween != null && LeanTween.isTweening(tween.uniqueId))
		{
			tween.cancel();
		}
		// Cancelling keeps the partial scale rather than zero, and it fires the callback even if
		// no tween was started.
		tween = null;
		TweenCompleted();
	}
}
