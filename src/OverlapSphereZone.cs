using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger sphere on a motion controller (its tip or body) that keeps the colliders it overlaps:
/// selectable areas to touch and FloatingHoldables to grab.
/// </summary>
public class OverlapSphereZone : MonoBehaviour
{
    protected List<Collider> overlapping = new List<Collider>();

    protected void OnTriggerEnter(Collider other)
    {
        if (!overlapping.Contains(other))
        {
            overlapping.Add(other);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        overlapping.Remove(other);
    }

    /// <summary>
    /// The Selectable of the nearest overlapped selectable area, or null.
    /// </summary>
    public Selectable GetSelectable()
    {
        Selectable nearest = null;
        float nearestDistance = float.MaxValue;
        overlapping.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);
        foreach (Collider other in overlapping)
        {
            SelectableArea area = other.GetComponent<SelectableArea>();
            float distance = (other.transform.position - transform.position).sqrMagnitude;
            if (area != null && area.Selectable != null && distance < nearestDistance)
            {
                nearest = area.Selectable;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    public bool HasInteraction()
    {
        return GetSelectable() != null;
    }

    /// <summary>
    /// The nearest overlapped FloatingHoldable's GameObject, or null.
    /// </summary>
    public GameObject GetFloatingHoldableGO()
    {
        GameObject nearest = null;
        float nearestDistance = float.MaxValue;
        overlapping.RemoveAll(c => c == null || !c.gameObject.activeInHierarchy);
        foreach (Collider other in overlapping)
        {
            FloatingHoldable holdable = other.GetComponentInParent<FloatingHoldable>();
            float distance = (other.transform.position - transform.position).sqrMagnitude;
            if (holdable != null && !holdable.IgnoreMotionControls && distance < nearestDistance)
            {
                nearest = holdable.gameObject;
                nearestDistance = distance;
            }
        }
        return nearest;
    }
}
