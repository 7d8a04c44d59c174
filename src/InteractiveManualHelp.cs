using UnityEngine;

/// <summary>
/// Control hints of the interactive manual: gamepad hints show only while a gamepad drives the
/// manual, two-page hints only where the side-by-side view fits the screen.
/// </summary>
public class InteractiveManualHelp : MonoBehaviour
{
    public GameObject[] GamepadObjects = new GameObject[0];
    public GameObject[] TwoPageViewObjects = new GameObject[0];

    public void ShowGamepadObjects(bool show)
    {
        foreach (GameObject gamepadObject in GamepadObjects)
        {
            gamepadObject.SetActive(show);
        }
    }

    public void SetTwoPageViewObjects(bool show)
    {
        foreach (GameObject twoPageViewObject in TwoPageViewObjects)
        {
            twoPageViewObject.SetActive(show);
        }
    }
}
