using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using TMPro;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    public TextMeshPro ManualVersionText;
    public TextMeshPro ContinuePromptText;
    protected bool initialized;
    protected bool showingRequiredControlTypeText;

    // Use this for initialization
    public void Initialize()
    {
        ManualVersionText.text = Util.GetManualVersionRequiredString();

        // VR prompt leaves out clicking, since mouse clicks are only offered in desktop play.
        if (AbstractPlatformUtil.Instance.IsVRMode()) {
            ContinuePromptText.text = "Press a button to continue";
        } else {
            ContinuePromptText.text = "Press a button or click to continue";
        }
        // Set last, so Update sees it only after both texts are filled.
        initialized = true;
    }

    // Update is called once per frame
    protected void Update()
    {
		if (initialized)
        { 
        }
    }
}
