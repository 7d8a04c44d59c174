using UnityEngine;

/// <summary>
/// The collider (on the selectable layer, 11) through which pointers, gaze and lasers hit a
/// Selectable. The SelectableManager switches areas on for the children being navigated only.
/// </summary>
public class SelectableArea : MonoBehaviour
{
    public Selectable Selectable;

    protected void Awake()
    {
        if (Selectable == null)
        {
            Selectable = GetComponentInParent<Selectable>();
        }
    }

    public void ActivateSelectableArea()
    {
        SetColliderEnabled(true);
    }

    public void DeactivateSelectableArea()
    {
        SetColliderEnabled(false);
    }

    protected void SetColliderEnabled(bool colliderEnabled)
    {
        foreach (Collider areaCollider in GetComponents<Collider>())
        {
            areaCollider.enabled = colliderEnabled;
        }
    }
}
