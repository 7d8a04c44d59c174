using UnityEngine;

/// <summary>
/// The outline shown around a selectable: the selection outline while it is selected, the
/// interaction outline on a part that reacts when used.
/// </summary>
public class Highlightable : MonoBehaviour
{
    public enum HighlightTypeEnum
    {
        Selection,
        Interaction
    }

    [Tooltip("Scale of the outline relative to the highlighted object.")]
    public Vector3 HighlightScale = Vector3.one;
    [Tooltip("Thickness of the outline.")]
    public float OutlineAmount = 0.01f;

    protected GameObject highlight;
    protected HighlightTypeEnum highlightType;
    protected bool isOn;

    /// <summary>
    /// Makes the outline object, hidden, at HighlightScale.
    /// </summary>
    protected virtual void Awake()
    {
        highlight = new GameObject("Highlight");
        highlight.transform.parent = transform;
        highlight.transform.localPosition = Vector3.zero;
        highlight.transform.localRotation = Quaternion.identity;
        highlight.transform.localScale = HighlightScale * (1f + OutlineAmount);
        highlight.SetActive(isOn);
    }

    public void On(HighlightTypeEnum type)
    {
        highlightType = type;
        isOn = true;
        if (highlight != null)
        {
            highlight.SetActive(true);
        }
    }

    public void Off()
    {
        isOn = false;
        if (highlight != null)
        {
            highlight.SetActive(false);
        }
    }

    public bool IsOn()
    {
        return isOn;
    }

    public HighlightTypeEnum GetHighlightType()
    {
        return highlightType;
    }
}
