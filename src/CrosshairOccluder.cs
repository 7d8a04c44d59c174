using UnityEngine;

/// <summary>
/// An object that can occlude the crosshair when it touches it.  It make set a booleans that is read by the crosshair component to determine 
/// whether or not to occlude.  It is designed to work with other objects that set the same bool.
/// </summary>
public class CrosshairOccluder : MonoBehaviour
{
    public bool HideCrosshair;

    private void Awake()
    {
        // Turning the collider into a trigger stops it blocking physics while it stays a target
        // for queries.
        Collider collider = GetComponent<Collider>();

        if (collider != null)
        {
            collider.isTrigger = true;
        }
    }

}
