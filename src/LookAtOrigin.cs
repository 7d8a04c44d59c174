/*
 * Editor context-menu action that turns the object's forward axis to point away from the world
 * origin.
 */
using UnityEngine;

public class LookAtOrigin : MonoBehaviour
{
    [ContextMenu("Look at origin")]
    public void Look()
    {
        transform.LookAt(Vector3.zero);
        transform.Rotate(0, 180, 0);
    }
}
