/*
 * Shows the tutorial caption group that matches the current step of a ControlsTutorialScreen and
 * hides the others with timed alpha fades. Awake first makes every caption transparent and
 * inactive. Then each LateUpdate, unless paused, reads Screen.CurrentState and, for every caption
 * group, either steps its alpha up or steps it down. Several groups can be visible at once,
 * because the shared SelectNewBomb captions appear alongside the A- or B-specific caption. All
 * alpha changes go through SetTextTransparency, which also toggles the caption's GameObject, so
 * fully faded captions are inactive.
 */
using UnityEngine;

public class ControlsTutorialText : MonoBehaviour
{
    public ControlsTutorialScreen Screen;
    public VisualPing VisualPing;

    public TextMesh SelectBombText;
    public TextMesh SelectBombYellowText;
    public TextMesh CutWireText;
    public TextMesh CutWireYellowText;
    public TextMesh CutWireBlueText;
    public TextMesh SelectNewBombText;
    public TextMesh SelectNewBombYellowText;
    public TextMesh SelectNewBombAText;
    public TextMesh SelectNewBombBText;
    public TextMesh PressButtonText;
    public TextMesh PressButtonYellowText;
    public TextMesh PressButtonDeselectWiresText;
    public TextMesh PressButtonDeselectWiresYellowText;
    public TextMesh RotateText;
    public TextMesh RotateYellowText;
    public TextMesh InspectText;
    public TextMesh InspectYellowText;
    public TextMesh DeselectAndFinishText;
    public TextMesh DeselectAndFinishYellowText;

    /// <summary>
    /// Seconds a full fade takes, from 0 to 1 or from 1 to 0. The per-frame step is deltaTime
    /// divided by this value, so 0.75 s at 60 fps (deltaTime about 0.0167) raises alpha by about
    /// 0.022 and reaches 1 after roughly 45 frames.
    /// </summary>
    public float TextFadeInDuration = 0.75f;
    public float TextFadeOutDuration = 0.2f;

    /// <summary>
    /// Set by Pause and cleared by Resume. While true, LateUpdate does nothing, so captions hold
    /// their current alpha and the cached state is not refreshed.
    /// </summary>
    protected bool paused = false;
    /// <summary>
    /// Copy of Screen.CurrentState taken in each unpaused LateUpdate; it decides which caption
    /// groups fade in.
    /// </summary>
    protected ControlsTutorialScreen.State currentState;

    #region ControlsTutorialScreen interface

    /// <summary>
    /// Starts every caption at alpha 0, which through SetTextTransparency also deactivates its
    /// GameObject, so nothing shows until LateUpdate fades a group in.
    /// </summary>
    protected void Awake()
    {
        SetTextInvisible(SelectBombText);
        SetTextInvisible(SelectBombYellowText);
        SetTextInvisible(CutWireText);
        SetTextInvisible(CutWireYellowText);
        SetTextInvisible(CutWireBlueText);
        SetTextInvisible(SelectNewBombText);
        SetTextInvisible(SelectNewBombYellowText);
        SetTextInvisible(SelectNewBombAText);
        SetTextInvisible(SelectNewBombBText);
        SetTextInvisible(PressButtonText);
        SetTextInvisible(PressButtonYellowText);
        SetTextInvisible(PressButtonDeselectWiresText);
        SetTextInvisible(PressButtonDeselectWiresYellowText);
        SetTextInvisible(RotateText);
        SetTextInvisible(RotateYellowText);
        SetTextInvisible(InspectText);
        SetTextInvisible(InspectYellowText);
        SetTextInvisible(DeselectAndFinishText);
        SetTextInvisible(DeselectAndFinishYellowText);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    #endregion ControlsTutorialScreen interface

    #region MonoBehaviour overrides

    /// <summary>
    /// Running in LateUpdate means it sees any state change made during this frame's Update calls.
    /// Every group is handled on every unpaused frame: the matching group fades in and all others
    /// fade out. A state change therefore cross-fades the old captions out over 0.2 s and the new
    /// ones in over 0.75 s.
    /// </summary>
    protected void LateUpdate()
    {
        if (!paused)
        {
            // After this block, currentState always equals Screen.CurrentState.
            if (currentState != Screen.CurrentState)
            {
                currentState = Screen.CurrentState;
            }

            // Select Bomb
            if (currentState == ControlsTutorialScreen.State.SelectBomb)
            {
                FadeInText(SelectBombText);
                FadeInText(SelectBombYellowText);
            }
            else
            {
                FadeOutText(SelectBombText);
                FadeOutText(SelectBombYellowText);
            }
            // Cut Wire
            if (currentState == ControlsTutorialScreen.State.CutWire ||
                currentState == ControlsTutorialScreen.State.PlacingNewBomb)
            {
                // The cut-wire captions are shown in the PlacingNewBomb state as well as in
                // CutWire, so moving between those two states leaves them visible.
                FadeInText(CutWireText);
                FadeInText(CutWireYellowText);
                FadeInText(CutWireBlueText);
            }
            else
            {
                FadeOutText(CutWireText);
                FadeOutText(CutWireYellowText);
                FadeOutText(CutWireBlueText);
            }
            // Select New Bomb
            if (currentState == ControlsTutorialScreen.State.SelectNewBombA ||
                currentState == ControlsTutorialScreen.State.SelectNewBombB)
            {
                // These shared captions are shown for both SelectNewBombA and SelectNewBombB; the
                // A- or B-specific caption below fades in alongside them.
                FadeInText(SelectNewBombText);
                FadeInText(SelectNewBombYellowText);
            }
            else
            {
                FadeOutText(SelectNewBombText);
                FadeOutText(SelectNewBombYellowText);
            }
            // Select New Bomb A
            if (currentState == ControlsTutorialScreen.State.SelectNewBombA)
            {
                FadeInText(SelectNewBombAText);
            }
            else
            {
                FadeOutText(SelectNewBombAText);
            }
            // Select New Bomb B
            if (currentState == ControlsTutorialScreen.State.SelectNewBombB)
            {
                FadeInText(SelectNewBombBText);
            }
            else
            {
                FadeOutText(SelectNewBombBText);
            }
            // Press Button
            if (currentState == ControlsTutorialScreen.State.PressButton)
            {
                FadeInText(PressButtonText);
                FadeInText(PressButtonYellowText);
            }
            else
            {
                FadeOutText(PressButtonText);
                FadeOutText(PressButtonYellowText);
            }
            // Press Button Deselect Wires
            if (currentState == ControlsTutorialScreen.State.PressButtonDeselectWires)
            {
                FadeInText(PressButtonDeselectWiresText);
                FadeInText(PressButtonDeselectWiresYellowText);
            }
            else
            {
                FadeOutText(PressButtonDeselectWiresText);
                FadeOutText(PressButtonDeselectWiresYellowText);
            }
            // Rotate
            if (currentState == ControlsTutorialScreen.State.Rotate)
            {
                FadeInText(RotateText);
                FadeInText(RotateYellowText);
            }
            else
            {
                FadeOutText(RotateText);
                FadeOutText(RotateYellowText);
            }
            // Inspect
            if (currentState == ControlsTutorialScreen.State.Inspect)
            {
                FadeInText(InspectText);
                FadeInText(InspectYellowText);
            }
            else
            {
                FadeOutText(InspectText);
                FadeOutText(InspectYellowText);
            }
            // Deselect and Finish
            if (currentState == ControlsTutorialScreen.State.DeselectAndFinish)
            {
                FadeInText(DeselectAndFinishText);
                FadeInText(DeselectAndFinishYellowText);
            }
            else
            {
                FadeOutText(DeselectAndFinishText);
                FadeOutText(DeselectAndFinishYellowText);
            }
        }
    }
    
    #endregion MonoBehaviour overrides

    #region Text Visibility

    protected void SetTextInvisible(TextMesh text)
    {
        SetTextTransparency(text, 0.0f);
    }

    /// <summary>
    /// Adds a linear step to alpha only while it is below 1. The last step can carry alpha past 1,
    /// after which the check stops any further change. With TextFadeInDuration at 0 and a positive
    /// deltaTime the step is infinite, so the caption appears at once.
    /// </summary>
    protected void FadeInText(TextMesh text)
    {
        if (text.color.a < 1.0f)
        {
            float transparency = text.color.a;
            transparency += (1.0f / this.TextFadeInDuration) * Time.deltaTime;
            SetTextTransparency(text, transparency);
        }
    }

    /// <summary>
    /// Mirrors FadeInText using TextFadeOutDuration. At 0.2 s and a deltaTime of 0.02, alpha drops
    /// by 0.1 per frame, so from 1 it reaches 0 in about 10 frames. Once alpha is at or below 0 the
    /// check skips the update, leaving the caption inactive.
    /// </summary>
    protected void FadeOutText(TextMesh text)
    {
        if (text.color.a > 0.0f)
        {
            float transparency = text.color.a;
            transparency -= (1.0f / this.TextFadeOutDuration) * Time.deltaTime;
            SetTextTransparency(text, transparency);
        }
    }

    /// <summary>
    /// Deactivates the caption's GameObject when alpha is 0 or below and activates it otherwise. It
    /// then writes the alpha into a local Color and assigns it back, because Color is a struct and
    /// text.color returns a copy.
    /// </summary>
    protected void SetTextTransparency(TextMesh text, float transparency)
    {
        if (transparency <= 0.0f)
        {
            text.gameObject.SetActive(false);
        }
        else
        {
            text.gameObject.SetActive(true);
        }
        Color textColor = text.color;
        textColor.a = transparency;
        text.color = textColor;
    }

    #endregion Text Visibility
}
