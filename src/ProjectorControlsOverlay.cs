using System.Collections;
using UnityEngine;

// Control hints shown over the slide projector: one hint object per state, shown after a short
// delay so that it does not flash up while the projector is changing.
public class ProjectorControlsOverlay : MonoBehaviour
{
    public enum OverlayState
    {
        None,
        SelectToStart,
        SelectToStartExtraDelay,
        ChangeSelection,
        NextSlide,
        DeselectToEnd
    }

    public GameObject SelectToStartHint;
    public GameObject ChangeSelectionHint;
    public GameObject NextSlideHint;
    public GameObject DeselectToEndHint;

    public float ShowDelay = 0.5f;
    public float ExtraDelay = 1.5f;

    private OverlayState state = OverlayState.None;

    // Setting a state hides the current hint at once and shows the new one after the delay.
    public OverlayState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            StopAllCoroutines();
            ShowHint(null);

            GameObject hint = GetHint(state);
            if (hint != null)
            {
                StartCoroutine(ShowHintAfterDelay(hint, state == OverlayState.SelectToStartExtraDelay ? ExtraDelay : ShowDelay));
            }
        }
    }

    private void Awake()
    {
        ShowHint(null);
    }

    protected GameObject GetHint(OverlayState overlayState)
    {
        switch (overlayState)
        {
            case OverlayState.SelectToStart:
            case OverlayState.SelectToStartExtraDelay:
                return SelectToStartHint;
            case OverlayState.ChangeSelection:
                return ChangeSelectionHint;
            case OverlayState.NextSlide:
                return NextSlideHint;
            case OverlayState.DeselectToEnd:
                return DeselectToEndHint;
            default:
                return null;
        }
    }

    protected IEnumerator ShowHintAfterDelay(GameObject hint, float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowHint(hint);
    }

    // Shows only the given hint; null hides them all.
    protected void ShowHint(GameObject hint)
    {
        foreach (GameObject other in new GameObject[] { SelectToStartHint, ChangeSelectionHint, NextSlideHint, DeselectToEndHint })
        {
            if (other != null)
            {
                other.SetActive(other == hint);
            }
        }
    }
}
