/*
 * Turns an object about its local y axis among the Direction values. While trackMouse is set,
 * Update casts the mouse ray onto the plane of three marker transforms, turns the angle from the
 * zero-angle marker into a rotation and shows the nearest direction on the HUD. OnLetGo then snaps
 * to that direction, and Interact steps to the next one in the order Up, Right, Down, Left.
 */
using UnityEngine;
using BombGame;
using log4net;
using Assets.Scripts.VR;
using Assets.Scripts.Utility;

/// <summary>
/// After checking this compontent to the 3d element, three points must be supplied in 3d space.
/// These three points form a plane for interaction to occur. You can give a visual 
/// representation of helpers to the user.
/// </summary>
public class PointingKnob : InteractiveObject
{
    public Transform InteractionCenterPoint;
    public Transform Interaction0AnglePoint;
    public Transform InteractionOrthogonalPlanePoint;
    public FourWayDirectionHUD HUD;

    /// <summary>
    /// Built fresh on each read from the three markers' current world positions, so moving a marker
    /// moves the plane.
    /// </summary>
    public Plane InteractionPlane
    {
        get
        {
            return new Plane(InteractionCenterPoint.position, InteractionOrthogonalPlanePoint.position, Interaction0AnglePoint.position);
        }
    }

    protected bool trackMouse;
    protected Vector3 mouseStartPosition;

    protected bool trackAnalog;

    protected static ILog Logger = LogManager.GetLogger(typeof(PointingKnob));

    [ContextMenu("LogCurrentRotation")]
    public void LogCurrentRotation()
    {
        Direction rotation = CurrentRotation;
        Logger.Info("Current Rotater y rotation: " + rotation);
    }

    public Direction CurrentRotation
    {
        get
        {
            // Each direction is compared with y both at its own angle and 360 degrees higher, so a
            // y just below 360 counts as near a direction at 0; for y = 350 that gap is 10, not
            // 350. Strict less-than keeps the earlier enum value on a tie.
            float y = transform.localEulerAngles.y;
            Direction closestDirection = Direction.Up;
            float minDiff = float.MaxValue;
            foreach (Direction dir in System.Enum.GetValues(typeof(Direction)))
            {
                float t = Constants.EulerAngleFromRotation(dir);
                float diff = Mathf.Abs(y - t);
                if (diff < minDiff)
                {
                    minDiff = diff;
                    closestDirection = dir;
                }

                diff = Mathf.Abs(y - (t + 360f));
                if (diff < minDiff)
                {
                    minDiff = diff;
                    closestDirection = dir;
                }
            }

            return closestDirection;
        }
    }

    protected virtual void Update()
    {
        if (trackMouse)
        {
            Plane plane = InteractionPlane;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float rayToPlaneLength;
            if (plane.Raycast(ray, out rayToPlaneLength))
            {
                Vector3 rayPosition = ray.GetPoint(rayToPlaneLength);
                Vector3 toLocalZero = Interaction0AnglePoint.position - InteractionCenterPoint.position;
                Vector3 toLocalRay = rayPosition - InteractionCenterPoint.position;
                // Vector3.Angle gives only 0 to 180 degrees, with no side.
                float angle = Vector3.Angle(toLocalZero, toLocalRay);

                Vector3 orthogonalVector = InteractionOrthogonalPlanePoint.position - InteractionCenterPoint.position;
                Vector3 oppositeOrthogonalVector = orthogonalVector * -1f;
                Vector3 rayOrthogonalDiff = toLocalRay - orthogonalVector;
                // When the hit point lies nearer the opposite of the orthogonal marker, the angle
                // is mirrored to 360 minus it, so 90 becomes 270, giving a full turn.
                if (Mathf.Abs(rayOrthogonalDiff.sqrMagnitude) > Mathf.Abs((toLocalRay - oppositeOrthogonalVector).sqrMagnitude))
                {
                    angle = 180f + (180f - angle);
                }

                Debug.Log("curent dot product: " + Vector3.Dot(toLocalZero, toLocalRay));
                // Replaces the whole local rotation, so any x or z tilt is dropped while dragging;
                // the knob follows the mouse freely and only the HUD shows the snapped direction.
                transform.localRotation = Quaternion.Euler(0f, angle, 0f);

                HUD.Direction = CurrentRotation;
            }
        }
    }

    protected virtual void OnLetGo()
    {
        // Keeps x and z and sets y to the nearest direction's angle.
        Vector3 current = transform.localEulerAngles;
        current.y = Constants.EulerAngleFromRotation(CurrentRotation);
        transform.localEulerAngles = current;
    }

    public override void Interact()
    {
        Vector3 current = transform.localEulerAngles;
        current.y = Constants.EulerAngleFromRotation(CurrentRotation);
        Direction nextDirection;
        // Left, and any other value, wraps back to Up.
        switch (CurrentRotation)
        {
            case Direction.Up:
                nextDirection = Direction.Right;
                break;

            case Direction.Right:
                nextDirection = Direction.Down;
                break;

            case Direction.Down:
                nextDirection = Direction.Left;
                break;

            default:
                nextDirection = Direction.Up;
                break;
        }

        current.y = Constants.EulerAngleFromRotation(nextDirection);
        transform.localEulerAngles = current;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(InteractionCenterPoint.position, Interaction0AnglePoint.position);
        Gizmos.DrawLine(Interaction0AnglePoint.position, InteractionOrthogonalPlanePoint.position);
        Gizmos.DrawLine(InteractionOrthogonalPlanePoint.position, InteractionCenterPoint.position);
    }
}
