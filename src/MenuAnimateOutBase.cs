/*
 * Base for menu out-animations: AnimateOut stores the caller's callback, and subclasses call
 * TweenCompleted when done, which invokes the callback once and clears it.
 */
using log4net;
using System;
using UnityEngine;

public abstract class MenuAnimateOutBase : MonoBehaviour
{
	public float OutDuration = 0.5f;

	public float OutDelay;

	public LeanTweenType TweenType = LeanTweenType.linear;

	protected System.Action completeHandler;

	protected static ILog logger = LogManager.GetLogger(typeof(MenuAnimateInBase));

	[ContextMenu("AnimateOut")]
	public void TestAnimateOut()
	{
		AnimateOut(null);
	}

	public virtual void AnimateOut(System.Action onComplete)
	{
		// A handler still set here is logged and then overwritten, so that earlier callback is
		// never called.
		if (completeHandler != null)
		{
			logger.Error("onComplete was not null! This is bad!");
		}
		completeHandler = onComplete;
	}

	protected void TweenCompleted()
	{
		if (completeHandler != null)
		{
			completeHandler();
			completeHandler = null;
		}
	}

	public abstract void Pause();

	public abstract void Resume();

	public abstract void CancelAndComplete();
}
