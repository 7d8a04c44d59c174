/*
 * Shows the required manual version and a continue prompt. Once Initialize has run, it waits for
 * the first pad button or left click, then fades to black behind a loading overlay and loads the
 * main scene.
 */
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using TMPro;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    public TextMeshPro ManualVersionText;
    public TextMeshPro ContinuePromptText;
    public float FadeOutTime = 0.5f;
    protected bool initialized;
    protected bool showingRequiredControlTypeText;

    // Use this for initialization
    public void Initialize()
    {
        ManualVersionText.text = Util.GetManualVersionRequiredString();

        // Only the prompt wording differs in VR mode; Update still accepts a left click there.
        if (AbstractPlatformUtil.Instance.IsVRMode()) {
            ContinuePromptText.text = "Press a button to continue";
        } else {
            ContinuePromptText.text = "Press a button or click to continue";
        }
        initialized = true;
    }

    // Update is called once per frame
    protected void Update()
    {
		if (initialized)
        { 
            // The pad that continues becomes the player's device.
            bool buttonPressed = InControl.InputManager.ActiveDevice.AnyButton.WasPressed;
            if (buttonPressed || Input.GetMouseButtonDown(0))
            {
                // Clearing the flag stops later frames from starting a second fade and load while
                // this one runs.
                initialized = false;
                if (buttonPressed)
                {
                    // Only a pad press selects a device; a mouse click sets none.
                    KTInputManager.Instance.SetCurrentDevice(InControl.InputManager.ActiveDevice);
                }
                LoadingOverlay.Instance.Enable();
                // The scene loads in the fade's completion callback, after the screen is black.
                ScreenFaderUtil.StateChangeFader.FadeToBlack(FadeOutTime, true, () => Application.LoadLevel("mainScene"));
            }
        }
    }
}
