using Assets.Scripts.KMComponents;
using UnityEngine;

/// <summary>
/// A needy module's countdown: warns WarnTime seconds before zero and expires at zero. The display
/// shows the whole seconds left while the timer runs.
/// </summary>
public class NeedyTimer : MonoBehaviour
{
	public SevenSegDisplay Display;

	public float WarnTime = 5f;

	[HideInInspector]
	public NeedyComponent ParentComponent;

	[HideInInspector]
	public float TotalTime;

	[HideInInspector]
	public float TimeRemaining;

	public event BombGame.VoidDelegate OnTimerExpire;

	public event BombGame.VoidDelegate OnTimerWarn;

	protected bool isRunning;

	protected bool hasWarned;

	public void Reset()
	{
		TimeRemaining = TotalTime;
		hasWarned = false;
		Display.DisplayValue = Mathf.CeilToInt(TimeRemaining);
	}

	public void StartTimer()
	{
		isRunning = true;
		Display.On = true;
	}

	public void StopTimer()
	{
		isRunning = false;
		Display.On = false;
	}

	protected void Update()
	{
		if (!isRunning)
		{
			return;
		}
		TimeRemaining = Mathf.Max(TimeRemaining - Time.deltaTime, 0f);
		Display.DisplayValue = Mathf.CeilToInt(TimeRemaining);
		// Time given back (the capacitor's discharge) arms the warning again.
		if (TimeRemaining > WarnTime)
		{
			hasWarned = false;
		}
		else if (!hasWarned)
		{
			hasWarned = true;
			if (OnTimerWarn != null)
			{
				OnTimerWarn();
			}
		}
		if (TimeRemaining <= 0f)
		{
			StopTimer();
			if (OnTimerExpire != null)
			{
				OnTimerExpire();
			}
		}
	}
}
