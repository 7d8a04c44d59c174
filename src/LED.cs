using UnityEngine;

/// <summary>
/// Shows exactly one of the two objects; the State property is not updated by SetState.
/// </summary>
public class LED : MonoBehaviour {
	// LED is shown when the object is highlighted
	public GameObject LEDOn;
	// LED is shown when the object is not highlighted
	public GameObject LEDOff;

	public bool State { get; protected set; }

	public void SetState(bool isEnabled)
    {
        this.LEDOff.SetActive(!isEnabled);
        this.LEDOn.SetActive(isEnabled);
    }
}
