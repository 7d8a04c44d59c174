using UnityEngine;

/// <summary>
/// The rhythm module's bar: its texture scrolls with the rhythm's value while the rhythm runs;
/// IndicatorMarker marks the window for acting. Freeze holds the bar still until the next cycle.
/// </summary>
public class ScrollingIndicator : MonoBehaviour
{
	public Transform IndicatorMarker;

	protected RhythmMaker rhythmMaker;

	protected bool isFrozen;

	protected float lastValue;

	public void Init(RhythmMaker maker)
	{
		rhythmMaker = maker;
	}

	public void UpdateScroll(float value)
	{
		if (value < lastValue)
		{
			isFrozen = false;
		}
		lastValue = value;
		if (!isFrozen && rhythmMaker.CurrentState != RhythmMaker.State.Stopped)
		{
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, value);
		}
	}

	public void Freeze()
	{
		isFrozen = true;
	}
}
