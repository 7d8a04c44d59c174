/*
 * Spins about local y by AmoutPerFrame degrees every frame, so 2 at 60 fps gives 120° per second.
 */
using UnityEngine;

public class RotateSmoothTest : MonoBehaviour {
    public float AmoutPerFrame = 2f;

    private void Start()
    {
    }

    private void Update()
    {
        transform.localRotation = transform.localRotation * Quaternion.Euler(new Vector3(0f, AmoutPerFrame, 0f));
    }
}
