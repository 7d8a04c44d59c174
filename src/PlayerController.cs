/*
 * Holds the active camera rig and forwards view queries and camera moves to it, so SetCameraRig
 * must run before any of those calls. View resets return to the start position stored by
 * SetPosition. The two VR-only fade sequences share the isResettingOrientation flag, which blocks
 * a second recenter while one is still running.
 */
using Assets.Scripts.Menu;
using Assets.Scripts.Menu.ControlsTutorial;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using Assets.Scripts.VR;
using BombGame;
using UnityEngine;

/// <summary>
/// Contains all information relevant to simulating a controller interface.
/// Stores states known for both the playspace and the virtual playspace caused
/// by camera manipulation (When we want to look far off camera).
/// </summary>
public class PlayerController : MonoBehaviour
{
    public HoldableTarget FloatingHoldableTargetTransform;
    public TutorialController TutorialController;
    public AbstractCameraRig CameraRig { get; protected set; }
    public Quaternion InspectRotation;
    protected Vector3 startPosition;
    protected bool isResettingOrientation;
    protected float resetOrientationFadeTime = 0.3f;

    protected virtual void Awake()
    {
        // no-op
    }

    /// <summary>
    /// The previous rig is only deactivated, not destroyed; the new one is parented under this
    /// controller and activated before Initialize runs on it.
    /// </summary>
    public void SetCameraRig(AbstractCameraRig newCameraRig)
    {
        if (CameraRig != null)
        {
            CameraRig.gameObject.SetActive(false);
        }

        CameraRig = newCameraRig;

        CameraRig.transform.parent = transform;
        CameraRig.gameObject.SetActive(true);
        CameraRig.Initialize();
    }

    public Vector3 GetForward()
    {
        return CameraRig.GetForward();
    }

    public Transform GetActiveCenterTransform()
    {
        return CameraRig.GetActiveCenterTransform();
    }

    public Camera GetMainCamera()
    {
        return CameraRig.GetMainCamera();
    }

    public void ResetView()
    {
        transform.position = startPosition;
    }

    public void SetPosition(Vector3 position)
    {
        // In motion control the rig switches to room scale, and a rig that ignores the
        // controller's height gets y zeroed, so (1, 1.5, 2) becomes (1, 0, 2).
        if (KTInputManager.Instance.IsMotionControlMode())
        {
            CameraRig.ConfigureForRoomScale();
            if (CameraRig.IgnorePlayerControllerHeight())
            {
                position.y = 0f;
            }
        }

        // Stored so that ResetView can return here later; ResetView restores only position, not
        // rotation.
        startPosition = position;
        ResetView();
    }

    /// <summary>
    /// Rotates the camera rig by the given horizontal and vertical values.
    /// </summary>
    /// <param name="horizontalValue"></param>
    /// <param name="verticalValue"></param>
    public void RotateCamera(float horizontalValue, float verticalValue)
    {
        CameraRig.Rotate(horizontalValue, verticalValue);
    }

    public void MoveCameraToHoldableTarget(HoldableTarget holdableTarget)
    {
        CameraRig.MoveToHoldableTarget(holdableTarget);
    }

    public void MoveCameraToDefault()
    {
        CameraRig.MoveToDefault();
    }

    public void FadeAndRecenterCamera()
    {
        // The sequence fades to black over 0.3 seconds, recenters, waits the device's reset time,
        // fades back in and only then clears the flag, so calls made meanwhile are ignored.
        if (AbstractPlatformUtil.Instance.IsVRMode() && !isResettingOrientation)
        {
            isResettingOrientation = true;
            ScreenFaderUtil.CosmeticFader.FadeToBlack(resetOrientationFadeTime, true, delegate
            {
                AbstractVRDevice.Instance.RecenterGameCamera();
                StartCoroutine(Util.PerformDelegateAfterDelayRoutine(AbstractVRDevice.Instance.GetDeviceResetOrientationTime(), delegate
                {
                    ScreenFaderUtil.CosmeticFader.FadeIn(Color.black, resetOrientationFadeTime, false, delegate
                    {
                        isResettingOrientation = false;
                    });
                }));
            });
        }
    }

    public void FadeInAfterDeviceInitialization()
    {
        if (AbstractPlatformUtil.Instance.IsVRMode())
        {
            // Clears the guard first so a later recenter is not blocked, then goes black instantly
            // and fades in after the platform's delay.
            isResettingOrientation = false;
            ScreenFaderUtil.CosmeticFader.FadeToBlack(0f, true, delegate
            {
                StartCoroutine(Util.PerformDelegateAfterDelayRoutine(AbstractPlatformUtil.Instance.GetDelayVRFadeInTime(), delegate
                {
                    ScreenFaderUtil.CosmeticFader.FadeIn(Color.black, resetOrientationFadeTime, false, null);
                }));
            });
        }
    }
}
