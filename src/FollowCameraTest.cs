/*
 * Moves this object back and forth along local x in the chosen update loop. It also places Cube
 * five units out along a followed transform's forward direction, either directly or with damping
 * that does not depend on frame rate. When no follow target is set, it uses the platform player
 * controller's active centre transform as soon as one exists.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class FollowCameraTest : MonoBehaviour
{
    public enum UpdateEnum
    {
        FixedUpdate,
        Update,
        LateUpdate
    }

    /// <summary>
    /// Only the loop that matches this value calls DoUpdate; FixedUpdate passes fixedDeltaTime and
    /// the other two pass deltaTime.
    /// </summary>
    public UpdateEnum UpdateType = UpdateEnum.FixedUpdate;
    public float Speed;
    public float Distance;
    public Transform TransformToFollow;
    public GameObject Cube;
    public bool Damp;

    protected bool goingLeft = false;

    private void Update()
    {
        if (UpdateType == UpdateEnum.Update)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (UpdateType == UpdateEnum.FixedUpdate)
        {
            DoUpdate(Time.fixedDeltaTime);
        }
    }

    private void LateUpdate()
    {
        if (UpdateType == UpdateEnum.LateUpdate)
        {
            DoUpdate(Time.deltaTime);
        }
    }

    private void DoUpdate(float dt)
    {
        float dX = dt * Speed;
        if (goingLeft)
        {
            dX *= -1f;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + dX, transform.localPosition.y, transform.localPosition.z);

        // Direction flips only after x passes ±Distance, so it can overshoot by up to one step.
        // Speed 2 at dt 0.02 moves 0.04 per step.
        if (goingLeft)
        {
            if (transform.localPosition.x < -Distance)
            {
                goingLeft = false;
            }
        }
        else if (!goingLeft)
        {
            if (transform.localPosition.x > Distance)
            {
                goingLeft = true;
            }
        }

        Cube.GetComponent<MeshRenderer>().material.color = Color.red;


        if (TransformToFollow == null && AbstractPlatformUtil.Instance != null &&
            AbstractPlatformUtil.Instance.PlayerController != null &&
            AbstractPlatformUtil.Instance.PlayerController.GetActiveCenterTransform() != null)
        {
            TransformToFollow = AbstractPlatformUtil.Instance.PlayerController.GetActiveCenterTransform();
        }

        if (TransformToFollow != null)
        {
            float followDistance = 5f;
            if (Damp)
            {
                var rotation = Quaternion.LookRotation(TransformToFollow.forward);
                // Zeroing x and z keeps only the rotation about y. The resulting vector is
                // normalized afterwards, so the target always lies followDistance from the world
                // origin.
                rotation.x = 0;
                rotation.z = 0;

                var endPoint = (rotation * new Vector3(0, 0, 1f)).normalized * followDistance;
                Cube.transform.position = GetDamp(Cube.transform.position, endPoint, 0.5f, Time.deltaTime);
            }
            else
            {
                Cube.transform.position = TransformToFollow.forward * followDistance;
            }
        }
    }

    protected Vector3 GetDamp(Vector3 source, Vector3 target, float smoothing, float dt)
    {
        // Closes a share of 1 - smoothing^dt of the gap each call. With smoothing 0.5, half the
        // gap closes per second at any frame rate.
        return Vector3.Lerp(source, target, 1 - Mathf.Pow(smoothing, dt));
    }
}
