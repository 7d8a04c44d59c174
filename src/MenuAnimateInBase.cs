/*
 * Base for menu entry animations. AnimateIn stores the completion callback when WaitForComplete is
 * set and otherwise fires it at once. Subclasses call TweenCompleted when they finish, which
 * invokes the stored callback and clears it.
 */
using UnityEngine;

public abstract class MenuAnimateInBase : MonoBehaviour
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MenuAnimateInBase));

	public float InDuration = 0.5f;
	public float InDelay;
	public LeanTweenType TweenType = LeanTweenType.linear;

	[Tooltip("Used in MenuScreens to tell the menu system to wait on this animation before allowing interaction with that screen.")]
	public bool WaitForComplete = true;

	protected System.Action completeHandler;

	public abstract void Pause();
	public abstract void Resume();
	public abstract void CancelAndComplete();

	/// <summary>
	/// Editor context-menu entry that runs the animation with no callback.
	/// </summary>
	[ContextMenu("AnimateIn")]
	public void TestAnimateIn()
	{
		AnimateIn(null);
	}

	public virtual void AnimateIn(System.Action onComplete)
	{
		// A handler still set means the previous animation never reported completion; it is logged
		// and then overwritten.
		if (completeHandler != null)
		{
			logger.Error("onComplete was not null! This is bad!");
		}

		if (WaitForComplete)
		{
			completeHandler = onComplete;
		}
		else
		{
			completeHandler = null;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	protected void TweenCompleted()
	{
		if (completeHandler != null)
		{
			completeHandler();
			completeHandler = null;
		}
	}
}
