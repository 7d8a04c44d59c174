using UnityEngine;

/// <summary>
/// Mod-kit view of the game's state; ModGameInfo calls these delegates when the state, the lights or
/// the alarm clock change.
/// </summary>
public class KMGameInfo : MonoBehaviour
{
	public enum State
	{
		Gameplay,
		PostGame,
		Quitting,
		Setup,
		Transitioning,
		Unlock
	}

	public delegate void KMStateChangeDelegate(State state);
	public delegate void KMToggleDelegate(bool on);

	public KMStateChangeDelegate OnStateChange;
	public KMToggleDelegate OnAlarmClockChange;
	public KMToggleDelegate OnLightsChange;
}
