/*
 * On Start, parents this object to the player controller's camera rig and resets its local
 * position, rotation and scale so it sits exactly on the rig.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class TestFpsObjects : MonoBehaviour
{
    private void Start()
    {
        transform.parent = AbstractPlatformUtil.Instance.PlayerController.CameraRig.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }

    private void Update()
    {

    }
}
