/*
 * Base for table-of-contents rows, which report their height and whether they can be selected.
 */
using UnityEngine;

public abstract class MissionTableOfContentsEntry : MonoBehaviour
{

    public Selectable Selectable { get; protected set; }
    public abstract float GetHeight();
    public abstract bool IsSelectable();
}
