/*
 * Base for callouts bound to a tutorial screen: assigning a different Screen first calls the
 * overridable Reset and then stores it; Pause and Resume only toggle a flag.
 */
using UnityEngine;

public class ControllerCallouts : MonoBehaviour
{
	[HideInInspector]
	public bool Disabled;

	protected ControlsTutorialScreen screen;

	protected bool paused;

	protected ControlsTutorialScreen.State currentState;

	public ControlsTutorialScreen Screen
	{
		get
		{
			return screen;
		}
		set
		{
			if (screen != value)
			{
				Reset();
				screen = value;
			}
		}
	}

	public virtual void Reset()
	{
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}
}
