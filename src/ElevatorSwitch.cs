/*
 * A motion-control-only switch that chooses whether the next gameplay room is the elevator.
 * Toggling it sets or clears the static room prefab override and swaps the on and off LED objects.
 * In other input modes the switch hides itself.
 */
using UnityEngine;

public class ElevatorSwitch : MonoBehaviour {
	public ToggleSwitch Switch;
	public GameObject ElevatorRoom;
	public GameObject LEDOff;
	public GameObject LEDOn;

	private void Start()
	{
		if (KTInputManager.Instance.IsMotionControlMode()) {
			gameObject.SetActive(true);
			Switch.GetComponent<Selectable>().SelectableArea.ActivateSelectableArea();
			// The switch and LED start from whatever override is already set, so they show a
			// choice made earlier.
			Switch.SetInitialState(GameplayState.GameplayRoomPrefabOverride != null);
			SetLED(GameplayState.GameplayRoomPrefabOverride != null);

			Switch.OnToggle += OnToggle;
		} else {
			gameObject.SetActive(false);
		}
	}

	public bool On()
	{
		return Switch.ToggleState;
	}

	private void OnToggle(bool toggleState)
	{
		if (toggleState) {
			GameplayState.GameplayRoomPrefabOverride = ElevatorRoom;
		} else {
			GameplayState.GameplayRoomPrefabOverride = null;
		}

		SetLED(toggleState);
	}

	protected void SetLED(bool state)
	{
		if (state) {
			LEDOn.SetActive(true);
			LEDOff.SetActive(false);
		} else {
			LEDOn.SetActive(false);
			LEDOff.SetActive(true);
		}
	}
}
