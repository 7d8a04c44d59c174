/*
 * Fades eight edge indicators toward target values that MouseControls writes during Update.
 * Because LateUpdate runs after Update, each frame moves every bar and arrow one step toward the
 * newest target. Pause freezes all fading until Resume.
 */
using UnityEngine;
using Assets.Scripts.Settings;

public class NonVRHUD : MonoBehaviour
{
	[HideInInspector]
	public float TopBarValue;
	[HideInInspector]
	public float TopArrowValue;
	[HideInInspector]
	public float BottomBarValue;
	[HideInInspector]
	public float BottomArrowValue;
	[HideInInspector]
	public float LeftBarValue;
	[HideInInspector]
	public float LeftArrowValue;
	[HideInInspector]
	public float RightBarValue;
	[HideInInspector]
	public float RightArrowValue;

	public ChildTransparency TopBar;
	public ChildTransparency TopArrow;
	public ChildTransparency BottomBar;
	public ChildTransparency BottomArrow;
	public ChildTransparency LeftBar;
	public ChildTransparency LeftArrow;
	public ChildTransparency RightBar;
	public ChildTransparency RightArrow;

	/// <summary>
	/// Seconds for a full fade in from 0 to 1; FadeOutDuration is the same measure for a full fade
	/// out.
	/// </summary>
	public float FadeInDuration = .75f;
	public float FadeOutDuration = .2f;

    protected bool paused;

    /// <summary>
    /// All indicators start hidden.
    /// </summary>
    protected void Start ()
    {
		SetTransparency(TopBar, 0f);
		SetTransparency(TopArrow, 0f);
		SetTransparency(BottomBar, 0f);
		SetTransparency(BottomArrow, 0f);
		SetTransparency(LeftBar, 0f);
		SetTransparency(LeftArrow, 0f);
		SetTransparency(RightBar, 0f);
		SetTransparency(RightArrow, 0f);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    protected void LateUpdate()
    {
        if (!paused)
        {
            FadeTo(TopBar, TopBarValue);
            FadeTo(TopArrow, TopArrowValue);
            FadeTo(BottomBar, BottomBarValue);
            FadeTo(BottomArrow, BottomArrowValue);
            FadeTo(LeftBar, LeftBarValue);
            FadeTo(LeftArrow, LeftArrowValue);
            FadeTo(RightBar, RightBarValue);
            FadeTo(RightArrow, RightArrowValue);
        }
    }

    /// <summary>
    /// Steps transparency at a fixed rate toward value and snaps to it when a step would overshoot.
    /// For example, at 0.45 with a target of 0.5 and a 0.1 s frame, 0.45 + 0.133 passes 0.5, so the
    /// result becomes 0.5.
    /// </summary>
    protected void FadeTo(ChildTransparency thing, float value)
    {
        if (thing != null)
        {
            if (thing.Transparency != value)
            {
                bool fadeIn = value > thing.Transparency;

                float newValue;
                if (fadeIn)
                {
                    newValue = thing.Transparency + 1.0f / FadeInDuration * Time.deltaTime;
                }
                else
                {
                    newValue = thing.Transparency - 1.0f / FadeOutDuration * Time.deltaTime;
                }

                bool newFadeIn = value > newValue;
                if (newFadeIn != fadeIn)
                {
                    newValue = value;
                }
                SetTransparency(thing, newValue);
            }
        }
    }

    /// <summary>
    /// A transparency of zero or less deactivates the object, so fully faded indicators are
    /// switched off rather than drawn invisibly.
    /// </summary>
    protected void SetTransparency(ChildTransparency thing, float transparency)
    {
        if (thing != null)
        {
            if (transparency <= 0f)
            {
                thing.gameObject.SetActive(false);
            }
            else
            {
                thing.gameObject.SetActive(true);
            }
            thing.Transparency = transparency;
        }
    }
}
