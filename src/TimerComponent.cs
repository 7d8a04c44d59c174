using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using TMPro;
using UnityEngine;

/// <summary>
/// The bomb's clock. Counts down from the bomb's total time, faster with each strike, tells its
/// TimerTick listeners each whole second of bomb time, and detonates the bomb at zero.
/// </summary>
public class TimerComponent : BombComponent
{
	public delegate void TimerTickEvent(int elapsed, int remaining);

	public TextMeshPro text;

	public Light LightGlow;

	public StrikeIndicator StrikeIndicator;

	/// <summary>
	/// Added to the rate for each strike: 1.25 after one strike, 1.5 after two.
	/// </summary>
	public float StrikeRateIncrease = 0.25f;

	[HideInInspector]
	public float TimeRemaining;

	public event TimerTickEvent TimerTick;

	protected bool isRunning;

	protected int ticks;

	public float TimeElapsed
	{
		get { return Bomb.TotalTime - TimeRemaining; }
	}

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.Timer;
		// The timer is never solved, so it must not keep the bomb from being solved.
		IsSolvable = false;
	}

	public void StartTimer()
	{
		isRunning = true;
	}

	public void StopTimer()
	{
		isRunning = false;
	}

	public float GetRate()
	{
		return 1f + StrikeRateIncrease * Bomb.NumStrikes;
	}

	protected void Update()
	{
		if (isRunning)
		{
			TimeRemaining = Mathf.Max(TimeRemaining - Time.deltaTime * GetRate(), 0f);
			// A frame longer than a second gives each second its own tick.
			while (ticks < (int)TimeElapsed)
			{
				ticks++;
				if (TimerTick != null)
				{
					TimerTick(ticks, Mathf.CeilToInt(TimeRemaining));
				}
			}
		}
		if (text != null)
		{
			text.text = GetFormattedTime(TimeRemaining, true);
		}
		if (isRunning && TimeRemaining <= 0f)
		{
			StopTimer();
			Bomb.Detonate(GameResultEnum.ExplodedDueToTime);
		}
	}

	/// <summary>
	/// "mm:ss"; under a minute, with showFraction, "ss.ff" in hundredths.
	/// </summary>
	public static string GetFormattedTime(float seconds, bool showFraction)
	{
		if (showFraction && seconds < 60f)
		{
			int hundredths = (int)(seconds * 100f);
			return string.Format("{0:00}.{1:00}", hundredths / 100, hundredths % 100);
		}
		int wholeSeconds = (int)seconds;
		return string.Format("{0:00}:{1:00}", wholeSeconds / 60, wholeSeconds % 60);
	}
}
