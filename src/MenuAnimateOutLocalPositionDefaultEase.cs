/*
 * Moves the object by RelativeEndPosition in local space, starting from wherever it is when
 * AnimateOut is called, and reports completion through the base callback.
 */
using System;
using UnityEngine;

public class MenuAnimateOutLocalPositionDefaultEase : MenuAnimateOutLocalPosition
{
	protected LTDescr tween;

	public override void AnimateOut(System.Action onComplete)
	{
		base.AnimateOut(onComplete);
		Vector3 vector = base.transform.localPosition + RelativeEndPosition;
		tween = LeanTween.moveLocal(base.gameObject, vector, OutDuration).setDelay(OutDelay).setEase(TweenType)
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
		// Cancelling leaves the object where the tween stopped rather than at the end position,
		// but still fires the callback.
		tween = null;
		TweenCompleted();
	}
}
