/*
 * Rotates the object in on one local Euler axis, from StartRotation back to the angles it had when
 * AnimateIn was called, using a LeanTween value tween. CancelAndComplete cancels a running tween,
 * snaps the object to those resting angles and fires the completion callback through the base
 * class.
 */
using System;
using UnityEngine;

public class MenuAnimateInLocalRotation : MenuAnimateInBase
{
	public enum Axis
	{
		x,
		y,
		z
	}

	public Axis TargetAxis;

	public float StartRotation;

	protected LTDescr tween;

	private Vector3 restingEulerAngles;

	public override void AnimateIn(System.Action onComplete)
	{
		base.AnimateIn(onComplete);
		// Resting angles are read on every call, so calling AnimateIn mid-tween makes the current,
		// partly rotated angles the new rest.
		restingEulerAngles = base.transform.localEulerAngles;
		Vector3 startEulerAngles = base.transform.localEulerAngles;
		switch (TargetAxis)
		{
		case Axis.x:
			startEulerAngles.x = StartRotation;
			break;
		case Axis.y:
			startEulerAngles.y = StartRotation;
			break;
		case Axis.z:
			startEulerAngles.z = StartRotation;
			break;
		}
		base.transform.localEulerAngles = startEulerAngles;
		// A Vector3 value tween interpolates each angle linearly, so going from 350 to 10 turns
		// through 340 degrees rather than 20.
		tween = LeanTween.value(base.gameObject, delegate(Vector3 value)
		{
			base.transform.localEulerAngles = value;
		}, startEulerAngles, restingEulerAngles, InDuration).setDelay(InDelay).setEase(TweenType)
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
			base.transform.localEulerAngles = restingEulerAngles;
		}
		tween = null;
		TweenCompleted();
	}

	protected virtual void OnDrawGizmosSelected()
	{
	}
}
