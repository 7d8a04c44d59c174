/*
 * Keeps a camera orbiting a target on the horizontal plane, trailing it at FollowDistance and
 * turning to face it. SetTransformToFollow snaps the orbit origin to the target's ground position
 * and resets the camera. After that, LateUpdate eases the origin, the position and the rotation
 * toward the target each frame, but only while the platform allows title-screen following.
 */
using Assets.Scripts.Platform;
using UnityEngine;

/// <summary>
/// This script makes a camera follow another transform.
/// </summary>
public class FollowCamera : MonoBehaviour {
    // The transformation to follow
    public Transform TransformToFollow;
    public float FollowDistance;    
    /// <summary>
    /// The target's position with y forced to 0. It moves gradually, so the camera lags behind
    /// sudden moves of the target.
    /// </summary>
    protected Vector3 orbitOrigin;    
    public float PositionSlerpAmount = 0.03f;
    public float RotationSlerpAmount = 0.1f;

    public void SetTransformToFollow(Transform t) {
        TransformToFollow = t;
        if(TransformToFollow != null) {
            orbitOrigin = new Vector3(TransformToFollow.position.x, 0, TransformToFollow.position.z);
            ResetOrbit();
        }
    }

    // Returns the camera to the immediately behind the target
    public void ResetOrbit() {
        transform.position = orbitOrigin + new Vector3(0, 0, FollowDistance);
        transform.rotation = Quaternion.identity;
    }

    // Moves and rotates the camera to follow the target
    public void LateUpdate() {
        if (TransformToFollow != null) {
            if (AbstractPlatformUtil.Instance.AllowTitleScreenFollow()) {
                Quaternion horizontalRotation = Quaternion.LookRotation(TransformToFollow.forward);
                // Zeroing x and z leaves only the yaw part of the quaternion. The result is no
                // longer unit length, which is why the rotated vector is normalized before it is
                // scaled by FollowDistance.
                horizontalRotation.x = 0;
                horizontalRotation.z = 0;

                Vector3 targetOrbitOrigin = new Vector3(TransformToFollow.position.x, 0, TransformToFollow.position.z);
                // Multiplying by Time.deltaTime * 60 ties the blend to frame rate. With the
                // default 0.03, the blend is about 0.03 per frame at 60 fps and about 0.06 at 30
                // fps.
                orbitOrigin = Vector3.Lerp(orbitOrigin, targetOrbitOrigin, PositionSlerpAmount * Time.deltaTime * 60);
                orbitOrigin.y = 0;

                Vector3 targetPosition = orbitOrigin + (horizontalRotation * new Vector3(0, 0, 1)).normalized * FollowDistance;
                transform.position = Vector3.Slerp(transform.position, targetPosition, PositionSlerpAmount * Time.deltaTime * 60);

                Vector3 torgin = new Vector3(transform.position.x, 0, transform.position.z);
                Vector3 torig = new Vector3(TransformToFollow.position.x, 0, TransformToFollow.position.z);
                // The camera turns to face the target's flat position.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((torig - torgin).normalized), RotationSlerpAmount * Time.deltaTime * 60);
                // Setting the z angle to 0 removes any roll the slerp brought in, leaving only
                // pitch and yaw.
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0);
            }
        }
    }
}
