// Stand-in for the Oculus utilities' OVRCameraRig: the rig's eye and hand anchors, child objects
// made when first asked for; with no headset they stay where they are put.
using UnityEngine;

public class OVRCameraRig : MonoBehaviour
{
    private Transform centerEye;
    private Transform leftHand;
    private Transform rightHand;

    public Transform centerEyeAnchor
    {
        get { return Anchor(ref centerEye, "CenterEyeAnchor"); }
    }

    public Transform leftHandAnchor
    {
        get { return Anchor(ref leftHand, "LeftHandAnchor"); }
    }

    public Transform rightHandAnchor
    {
        get { return Anchor(ref rightHand, "RightHandAnchor"); }
    }

    private Transform Anchor(ref Transform anchor, string name)
    {
        if (anchor == null)
        {
            anchor = new GameObject(name).transform;
            anchor.SetParent(transform, false);
        }
        return anchor;
    }
}
