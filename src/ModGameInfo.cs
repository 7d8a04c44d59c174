/*
 * Relays global game-state, lights and alarm-clock events to the KMGameInfo component on the same
 * object. Awake subscribes to the static GameEvents and EnvironmentEvents, and OnDestroy
 * unsubscribes from all four, so the two lists must stay in step when a subscription changes. Each
 * relay does nothing when the matching KMGameInfo callback is unset.
 */
using UnityEngine;
using Assets.Scripts.Platform;
using Assets.Scripts.Records;
using Assets.Scripts.Missions;
using Events;

public class ModGameInfo : MonoBehaviour
{
	void Awake()
	{
		GameEvents.OnGameStateChange += this.OnGameStateChange;
		EnvironmentEvents.OnLightsOn += OnLightsOn;
		EnvironmentEvents.OnLightsOff += OnLightsOff;
		EnvironmentEvents.OnAlarmClockChange += OnAlarmClockChange;
	}

	private void OnLightsOff(bool initialState)
	{
		// The initialState argument is ignored; lights off and lights on both pass through
		// OnGameplayLightsChange, with false or true.
		this.OnGameplayLightsChange (false);
	}

	private void OnLightsOn(bool initialState)
	{
		this.OnGameplayLightsChange (true);
	}

	protected void OnGameStateChange(SceneManager.State state)
	{
		if (this.GetComponent<KMGameInfo> ().OnStateChange != null) {
			KMGameInfo.State newState;
			// Translates the scene manager's state enum, value by value, into the KMGameInfo enum.
			switch (state) {
			case SceneManager.State.Gameplay:
				newState = KMGameInfo.State.Gameplay;
				break;
			case SceneManager.State.PostGame:
				newState = KMGameInfo.State.PostGame;
				break;
			case SceneManager.State.Quitting:
				newState = KMGameInfo.State.Quitting;
				break;
			case SceneManager.State.Setup:
				newState = KMGameInfo.State.Setup;
				break;
			case SceneManager.State.Transitioning:
				newState = KMGameInfo.State.Transitioning;
				break;
			case SceneManager.State.Unlock:
				newState = KMGameInfo.State.Unlock;
				break;
			// Any scene state not listed above is reported as Transitioning.
			default:
				newState = KMGameInfo.State.Transitioning;
				break;
			}
			this.GetComponent<KMGameInfo> ().OnStateChange (newState);
		}
	}

	protected void OnAlarmClockChange(bool on)
	{
		if (this.GetComponent<KMGameInfo> ().OnAlarmClockChange != null) {
			this.GetComponent<KMGameInfo> ().OnAlarmClockChange (on);
		}
	}

	protected void OnGameplayLightsChange(bool on)
	{
		if (this.GetComponent<KMGameInfo> ().OnLightsChange != null) {
			this.GetComponent<KMGameInfo> ().OnLightsChange (on);
		}
	}

	void OnDestroy()
	{
		GameEvents.OnGameStateChange -= this.OnGameStateChange;
		EnvironmentEvents.OnLightsOn -= OnLightsOn;
		EnvironmentEvents.OnLightsOff -= OnLightsOff;
		EnvironmentEvents.OnAlarmClockChange -= OnAlarmClockChange;
	}
}
