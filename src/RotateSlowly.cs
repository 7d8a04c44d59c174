/*
 * Spins the object about its local Y axis at Speed degrees per second.
 */
using UnityEngine;

public class RotateSlowly : MonoBehaviour
{
    public float Speed = 1.0f;

    private float yRotation;

    void Update()
    {
        yRotation += Speed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(0, yRotation, 0);
    }
}
