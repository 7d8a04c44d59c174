/*
 * The left bumper shows the full sky sphere and hides the lite one; the right bumper does the
 * reverse. Left wins if both are pressed in the same frame.
 */
using UnityEngine;

public class SkySphereTester : MonoBehaviour {
    public GameObject SkySphere;

    public GameObject SkySphereLite;

    private void Update()
    {
        if (InControl.InputManager.ActiveDevice.LeftBumper.WasPressed)
        {
            SkySphere.SetActive(true);
            SkySphereLite.SetActive(false);
        }
        else if (InControl.InputManager.ActiveDevice.RightBumper.WasPressed)
        {
            SkySphere.SetActive(false);
            SkySphereLite.SetActive(true);
        }
    }
}
