/*
 * Shows the Daydream controller hint that matches the current tutorial step. Each frame it reads
 * the tutorial screen's state. Only when that state changes does it hide every hint and switch on
 * the touchpad-click, app-button or touchpad-swipe object that the new state calls for. States
 * outside those lists leave all three hidden.
 */
using UnityEngine;
using Assets.Scripts.Menu.ControlsTutorial;

public class DaydreamCallouts : ControllerCallouts
{
    public GameObject TouchPadSwipeText;

    public GameObject AppButtonText;

    public GameObject TouchPadClickText;

    public GameObject TouchPadSwipe;

    public GameObject AppButton;

    public GameObject TouchPadClick;

    private void Update()
    {
        // With no tutorial screen, all three hints are hidden every frame.
        if (this.Screen == null)
        {
            HideAll();
        }
        else
        {
            // Disabled forces the Waiting state, which lights none of the hints.
            ControlsTutorialScreen.State newState = Disabled ? ControlsTutorialScreen.State.Waiting : this.Screen.CurrentState;
            // Comparing with the stored state means the hints are rebuilt only on a change, not
            // every frame.
            if (this.currentState != newState)
            {
                HideAll();

                currentState = newState;

                if (currentState == ControlsTutorialScreen.State.SelectBomb || 
                    currentState == ControlsTutorialScreen.State.CutWire ||
                    currentState == ControlsTutorialScreen.State.PlacingNewBomb ||
                    currentState == ControlsTutorialScreen.State.SelectNewBombB ||
                    currentState == ControlsTutorialScreen.State.PressButton)
                {
                    TouchPadClick.SetActive(true);
                }

                if (currentState == ControlsTutorialScreen.State.SelectNewBombA ||
                    currentState == ControlsTutorialScreen.State.PressButtonDeselectWires ||
                    currentState == ControlsTutorialScreen.State.DeselectAndFinish)
                {
                    AppButton.SetActive(true);
                }

                if (currentState == ControlsTutorialScreen.State.Rotate) 
                {
                    TouchPadSwipe.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Clears all three hints so the previous step's hint doesn't stay lit next to the new one.
    /// </summary>
    private void HideAll()
    {
        TouchPadSwipe.SetActive(false);
        TouchPadClick.SetActive(false);
        AppButton.SetActive(false);
    }
}
