/*
 * Grows the object from near-zero scale back to the scale it had when AnimateIn was called. The
 * object is kept inactive until the tween first updates, so nothing shows during InDelay.
 */
using System;
using UnityEngine;

public class MenuAnimateInLocalScaleDefaultEase : MenuAnimateInBase
{
	protected LTDescr tween;

	private Vector3 targetScale;

	public override void AnimateIn(System.Action onComplete)
	{
		base.AnimateIn(onComplete);
		Vector3 localScale = base.transform.localScale;
		targetScale = localScale;
		base.gameObject.SetActive(false);
		bool needToReenableGO = true;
		base.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		tween = LeanTween.scale(base.gameObject, localScale, InDuration).setDelay(InDelay).setEase(TweenType)
			.setOnUpdate(delegate(Vector3 newValue)
			{
				// The captured flag makes reactivation happen only once, on the first update;
				// cancelling before any update leaves the object inactive unless CancelAndComplete
				// restores it.
				if (needToReenableGO)
				{
					base.gameObject.SetActive(true);
					needToReenableGO = false;
				}
			})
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
		if (tween != null)
		{
			// Full scale and visibility are restored only if a tween was started and had not yet
			// finished.
			base.gameObject.SetActive(true);
			base.transform.localScale = targetScale;
		}
		tween = null;
		TweenCompleted();
	}
}
