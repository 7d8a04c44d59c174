using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.VR;
using Assets.Scripts.Platform;

/// <summary>
/// Gaze reticle placed at the hit distance along the gaze ray, pulled back toward the camera and
/// scaled with distance.
/// </summary>
public class Crosshair : MonoBehaviour
{
    public GazeTracker GazeTracker;
    public KTVolumeControl VolumeControl;
    public Material HitMaterial;
    public Material TimerMaterial;

    public float offsetFromObjects = 0.1f;
    public float MinScale = 0.01f;
    public float MaxScale = 0.5f;
    public float FadeOutTime = 0.5f;
    protected float MaxDistanceToLerpCrosshair = 0.2f; //How close we need to be before the motion is locked to just lerping this first hit position
    protected float CrosshairLerpSpeed = 10f; //controls how quickly the crosshair snaps to the position of the raycast.
    protected Transform thisTransform;
    protected float lastHitDistance;
    protected float currentDistance;
    protected CrosshairModeEnum currentRenderMode;
    protected bool isCrosshairEnabled;
    protected bool showCrosshair;

    public enum CrosshairModeEnum { FadeOut, Hit, Timer };

    void Awake()
    {
        thisTransform = transform;
        currentRenderMode = CrosshairModeEnum.FadeOut;
        UpdateFadeColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));  //reset materials and time values for crosshairs
        // Starting distance used until the first raycast hit.
        lastHitDistance = 0.5f;
    }

    /// <summary>
    /// Enables rendering the crosshair in the default render mode.
    /// </summary>
    public void EnableCrosshairReticule()
    {
        isCrosshairEnabled = true;
    }

    /// <summary>
    /// Disables rendering the crosshair.
    /// </summary>
    public void DisableCrosshairReticule()
    {
        isCrosshairEnabled = false;
    }

    protected virtual void LateUpdate()
    {
        Ray TrueRay;

        Vector3 cameraPosition = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().transform.position;
        Vector3 cameraForward = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().transform.forward;

        // The ray for calculating where cursor should be placed
        TrueRay = new Ray(GazeTracker.transform.position, GazeTracker.transform.forward);

        Debug.DrawRay(TrueRay.origin, TrueRay.direction, Color.red, 0.3f);

        // The ray for deciding what to hit
        RaycastHit hit;
        // Only colliders on layer 11 count as hits.
        int layerMask = 1 << 11;
        bool hitSomething = Physics.Raycast(TrueRay, out hit, 100.0f, layerMask);

        // If we got a hit....
        if (hitSomething)
        {
            // Record distance to the hit so we don't have the cursor jump around as things are highlighted/unhighlighted
            lastHitDistance = hit.distance;

            // We need to initialize immediately, to avoid the cursor jumping from zero distance to the correct spot
            if (Mathf.Abs(lastHitDistance - currentDistance) > MaxDistanceToLerpCrosshair)
            {
                currentDistance = lastHitDistance;
            }

            CrosshairOccluder hitOccluder = hit.collider.GetComponent<CrosshairOccluder>();
            // Occluders never hide the crosshair under Daydream controls.
            if (hitOccluder != null && hitOccluder.HideCrosshair && KTInputManager.Instance.CurrentControlType != ControlType.Daydream)
            {
                showCrosshair = false;

            }
            else
            {
                showCrosshair = isCrosshairEnabled;
            }
        }

        // Smoothly move the current estimate to the distance we just hit
        currentDistance = Mathf.Lerp(currentDistance, lastHitDistance, Time.deltaTime * CrosshairLerpSpeed);

        // Set the position of the crosshairs
        thisTransform.position = TrueRay.origin + (TrueRay.direction * currentDistance) + -cameraForward * offsetFromObjects;
        thisTransform.forward = cameraForward;

        // Compute overall scale of the cursor - farther away cursors are bigger in world space to compensate for perspective distortion
        float cameraDistance = (cameraPosition - thisTransform.position).magnitude;
        // The scale is linear up to 10 units from the camera: at 5 units with the defaults it is
        // 0.255, and past 10 it stays at MaxScale.
        float scale = Mathf.Clamp(Mathf.Lerp(MinScale, MaxScale, (cameraDistance / 10.0f)), MinScale, MaxScale);

        // Apply the scale to the crosshair
        this.transform.localScale = new Vector3(scale, scale, scale);

        // Crosshairs only show on newly hit game objects with a crosshair
        if (hitSomething && showCrosshair)
        {
            SwitchRenderMode(CrosshairModeEnum.Hit);
        }
        else
        {
            SwitchRenderMode(CrosshairModeEnum.FadeOut);
        }

        if (AbstractVRDevice.Instance.IsVolumeControlSupported())
        {
            VolumeControl.UpdatePosition(transform, currentDistance);
        }
    }

    /// <summary>
    /// This transitions to new crosshair render mode.  Never try to do any easing of renderer state directly from an external opbject.
    /// </summary>
    /// <param name="newRenderMode">New render mode.</param>
    public void SwitchRenderMode(CrosshairModeEnum newRenderMode)
    {
        // Once in Timer, only FadeOut can leave it; Hit requests are ignored until then.
        if (currentRenderMode != newRenderMode)
        {
            //ignore attempts to revert back to any mode from cursor timer
            if (currentRenderMode == CrosshairModeEnum.Timer && newRenderMode != CrosshairModeEnum.FadeOut)
            {
                return;
            }
            currentRenderMode = newRenderMode;
            //Cancel any old tweens on this object
            LeanTween.cancel(this.gameObject);

            switch (currentRenderMode)
            {
                case CrosshairModeEnum.FadeOut:
                    //Fade out over time
                    LeanTween.value(this.gameObject, UpdateFadeColor, Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), FadeOutTime);
                    break;
                case CrosshairModeEnum.Hit:
                    // The renderer is enabled only on entering Hit, and FadeOut never disables it,
                    // so it stays on after a fade.
                    GetComponent<Renderer>().enabled = showCrosshair;
                    GetComponent<Renderer>().sharedMaterial = HitMaterial;
                    GetComponent<Renderer>().sharedMaterial.color = Color.white;
                    break;
                case CrosshairModeEnum.Timer:
                    GetComponent<Renderer>().enabled = true;
                    GetComponent<Renderer>().sharedMaterial = TimerMaterial;
                    TimerMaterial.SetColor("_Color", Color.white);
                    UpdateCursorTimer(0.0f); //force color
                    break;
            }
        }
    }

    public void UpdateCursorTimer(float timerPercentage)
    {

        // The cutoff runs from 1 at 0% to 0 at 100%, and inputs outside 0 to 1 are clamped.
        float cuttoff = Mathf.Clamp(1.0f - timerPercentage, 0.0f, 1.0f) ;
        TimerMaterial.SetFloat("_Cutoff", cuttoff);
    }

    protected void UpdateFadeColor(Color color)
    {
        // This writes the shared material, so every renderer that uses it changes colour too.
        GetComponent<Renderer>().sharedMaterial.color = color;
        TimerMaterial.SetColor("_Color", color);
    }

}
