/*
 * Presents the overview as panels turned like pages. Children[0] of the screen's Selectable is the
 * previous button and Children[1] is the next button. Each press moves currentPanel, re-poses
 * every panel and reconfigures the buttons, and stepping past the last panel calls Finish. Pause,
 * Resume and Cleanup are passed on to the panels and to the previous button's fade.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class LearnMoreScreenNonVR : LearnMoreScreen
{

    // Buttons
    public TextMeshPro PreviousButtonText;
    public FadeOnOff PreviousButton;
    public AnimatedPanel[] Panels;

    /// <summary>
    /// Index of the panel facing the player. It can reach Panels.Length, which is the point where
    /// Finish is called.
    /// </summary>
    protected int currentPanel;

    // Rotation
    public float PanelRotateStepSize = 60.0f; // 6 screens = 360
    public float PreviousPanelOpacity = 0.75f; // The percentage for the second last screen to fade out to.

    public override State CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            ConfigureButtons();
        }
    }

    protected override void Awake()
    {
        // The previous button is hidden before base.Awake wires the buttons, and the first press
        // of the next button switches it back on.
        PreviousButton.gameObject.SetActive(false);
        base.Awake();
    }

    public override void EnterScreen(System.Action onComplete)
    {
        base.EnterScreen(onComplete);
        
        // Tick the panel into the right place
        UpdatePanelVisuals();
        ConfigureButtons();
    }

    protected override void SetupButtons(Selectable buttonParent)
    {
        buttonParent.Children[0].OnInteract += delegate
        {
            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

            currentPanel--;
            UpdatePanelVisuals();
            ConfigureButtons();
            return false;
        };
        buttonParent.Children[1].OnInteract += delegate
        {

            // On the first press of the next button, the previous button is activated and snapped
            // to its target transparency, so it does not fade from a leftover value.
            if (!PreviousButton.gameObject.activeSelf)
            {
                PreviousButton.gameObject.SetActive(true);
                PreviousButton.UpdateImmediate();
            }

            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[1].transform);

            currentPanel++;
            UpdatePanelVisuals();
            ConfigureButtons();
            // Reaching Panels.Length means the last panel has been passed, so the screen finishes.
            if (currentPanel == Panels.Length)
            {
                Finish();
            }
            
            return false;
        };
    }

    protected void UpdatePanelVisuals()
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            // Each panel turns one step for each panel the player has moved past it, plus one,
            // clamped to the range 0 to 359. With a step of 60 and currentPanel 2, panel 0 gets
            // 180, panel 2 gets 60 and panel 3 gets 0. Opacity is 1 for panel 2,
            // PreviousPanelOpacity for panel 1 and 0 for all the others.
            float newRotation = Mathf.Clamp((currentPanel - i + 1) * PanelRotateStepSize, 0, 359);
            float newOpacity;

            if (currentPanel == i)
            {
                newOpacity = 1;
            }
            else if (currentPanel == i + 1)
            {
                newOpacity = PreviousPanelOpacity;
            }
            else
            {
                newOpacity = 0;
            }

            Panels[i].MoveToPosition(newRotation, newOpacity);
        }
    }

    public override void Pause()
    {
        base.Pause();
        foreach (AnimatedPanel panel in Panels)
        {
            panel.Pause();
        }
        PreviousButton.Pause();
    }

    public override void Resume()
    {
        base.Resume();
        foreach (AnimatedPanel panel in Panels)
        {
            panel.Resume();
        }
        PreviousButton.Resume();
    }

    protected override void Cleanup()
    {
        foreach (AnimatedPanel panel in Panels)
        {
            panel.Cleanup();
        }
        base.Cleanup();
    }

    protected void ConfigureButtons()
    {
        Selectable mySelectable = GetComponent<Selectable>();

        // On the first panel there is nothing to go back to. The previous button fades out and its
        // area is deactivated. If this screen owns input, selection moves to the next button, and
        // the slot is emptied so navigation skips it.
        if (currentPanel <= 0)
        {
            PreviousButton.Visible = false;
            Selectable previousSel = PreviousButton.GetComponent<Selectable>();
            if (previousSel.SelectableArea != null)
            {
                previousSel.SelectableArea.DeactivateSelectableArea();
            }

            if (KTInputManager.Instance.RootSelectable == mySelectable)
            {
                KTInputManager.Instance.Select(mySelectable.Children[1]);
            }

            mySelectable.Children[0] = null;
            mySelectable.Init();
        }
        else
        {
            PreviousButton.Visible = true;
        }

        // Panel 1 is the only place where the previous button is put back into slot 0, which
        // covers moving forward from panel 0. Higher panels leave the slot as it is.
        if (currentPanel == 1)
        {
            Selectable previousSel = PreviousButton.GetComponent<Selectable>();
            mySelectable.Children[0] = previousSel;
            if (previousSel.SelectableArea != null)
            {
                previousSel.SelectableArea.ActivateSelectableArea();
            }
            mySelectable.Init();
        }

        // On the last panel the next button reads Finish, because the following press calls
        // Finish.
        if (currentPanel >= (Panels.Length - 1))
        {
            NextButtonText.text = "Finish";
        }
        else
        {
            NextButtonText.text = "Next";
        }
    }
}
