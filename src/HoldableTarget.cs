/*
 * Tilts and lowers an object while the current control type is Daydream, and restores its starting
 * pose for any other type. Awake records the pose before Start subscribes to control type changes
 * and applies the current type once. Offsets are always computed from the recorded pose, so
 * repeated changes never accumulate.
 */
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.Events;

public class HoldableTarget : MonoBehaviour
{
    public int AnimationIndex;

    protected static float DaydreamEulerX = -1.5f;
    protected static float DaydreamPositionYOffset = -0.12f;

    protected Vector3 originalEulerAngles;
    protected Vector3 originalPosition;

    private void Awake()
    {
        originalEulerAngles = transform.eulerAngles;
        originalPosition = transform.localPosition;
    }

    private void Start()
    {
        KTInputManager.Instance.OnControlTypeChanged += OnControlTypeChanged;
        OnControlTypeChanged();
    }

    private void OnDestroy()
    {
        // The manager instance may already be gone during teardown, so the unsubscribe is guarded.
        if (KTInputManager.Instance != null)
        {
            KTInputManager.Instance.OnControlTypeChanged -= OnControlTypeChanged;
        }
    }

    public void OnControlTypeChanged()
    {
        ControlType ct = KTInputManager.Instance.CurrentControlType;
        switch (ct)
        {
            // No Daydream controller, so default to the normal transform
            default:
                transform.eulerAngles = originalEulerAngles;
                transform.localPosition = originalPosition;
                break;
            case ControlType.Daydream:
                // Only the X rotation is replaced outright, with -1.5 degrees; Y and Z keep their
                // recorded values, and the position drops 0.12 in local space.
                transform.eulerAngles = new Vector3(DaydreamEulerX, originalEulerAngles.y, originalEulerAngles.z);
                transform.localPosition = new Vector3(originalPosition.x, originalPosition.y + DaydreamPositionYOffset, originalPosition.z);
                break;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Color original = Gizmos.color;
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + (transform.forward * 100));
        Gizmos.color = original;
    }
}
