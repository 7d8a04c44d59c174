/*
 * On a left click, recenters the VR camera and, when StuffToMove is set, detaches that object from
 * its parent once the display reports the recentered pose.
 */
using UnityEngine;

public class TestRecenterPose : MonoBehaviour
{
    public GameObject StuffToMove;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RecenterTest();
        }
    }

    protected void RecenterTest()
    {
        Debug.Log("Tap!");
        if (StuffToMove != null)
        {
            // Each tap adds one more subscription to the event.
            OVRManager.display.RecenteredPose += display_RecenteredPose;
        }

        Assets.Scripts.VR.AbstractVRDevice.Instance.RecenterGameCamera();


    }

    void display_RecenteredPose()
    {
        // Unparenting keeps the object in place while the recentred camera rig moves.
        StuffToMove.transform.parent = null;
    }
}
