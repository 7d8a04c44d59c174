// Stand-in for Google VR's GvrLaserGazePointer: the Daydream laser pointer; nothing is drawn.
using UnityEngine;

public class GvrLaserGazePointer : MonoBehaviour
{
    public float maxLaserDistance;

    public void OnIntersectionUpdated(Vector3 intersectionPosition, bool isInteractive)
    {
    }
}
