/*
 * Lets a pad tune the scene's ambient light live. Action4 toggles the test, and the bumpers or
 * triggers nudge a brightness multiplier. While the test is enabled, the scaled colour is written
 * to RenderSettings and shown as text.
 */
using InControl;
using UnityEngine;

public class AmbientLightTest : MonoBehaviour {
    protected bool thisIsEnabled;
    protected TMPro.TextMeshPro text;

    protected Color baseColor = Color.white;

    protected float currentValue = 1f;

    protected Color currentColour {
        get {
            return baseColor * currentValue;
        }
    }

    public void Awake()
    {
        text = GetComponent<TMPro.TextMeshPro>();
    }

    public void Update()
    {
        if (InputManager.ActiveDevice != null && InputManager.ActiveDevice.Action4.WasPressed)
        {
            // Turning the test on captures the current ambient colour as the base and resets the
            // multiplier, so changes start from what the scene already had.
            thisIsEnabled = !thisIsEnabled;
            if (thisIsEnabled)
            {
                baseColor = RenderSettings.ambientLight;
                currentValue = 1;
            }
        }

        if (InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.RightTrigger.IsPressed)
            {
                // Changes by 0.01 for each frame held, even while the test is disabled, and has no
                // bounds. A 0.5 grey base after ten frames held gives 1.1, so the light becomes
                // 0.55.
                currentValue += 0.01f;
            }
        }

        if (InputManager.ActiveDevice != null)
        {
            if (InputManager.ActiveDevice.LeftBumper.IsPressed || InputManager.ActiveDevice.LeftTrigger.IsPressed)
            {
                currentValue -= 0.01f;
            }
        }

        if (thisIsEnabled)
        {
            RenderSettings.ambientLight = currentColour;
            text.text = ((Color32)currentColour).ToString();
        }
    }
}
