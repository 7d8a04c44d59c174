/*
 * A single-button variant of the overview screen: the button label follows CurrentState, and
 * pressing it plays a sound and calls Finish.
 */
using DarkTonic.MasterAudio;

public class LearnMoreScreenVR : LearnMoreScreen
{

    public override State CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;

            // The label names where Finish goes next; in the LearnMore state Finish pops back,
            // hence Back.
            switch (currentState)
            {
                case State.FirstShowing:
                    NextButtonText.text = "Next";
                    break;
                case State.LearnMore:
                    NextButtonText.text = "Back";
                    break;
                case State.FromSetupRoom:
                    NextButtonText.text = "Finish";
                    break;
            }
        }
    }

    protected override void SetupButtons(Selectable buttonParent)
    {
        buttonParent.Children[0].OnInteract += delegate
        {
            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

            Finish();
            return false;
        };
    }
}
