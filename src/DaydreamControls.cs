/*
 * Daydream variant of gaze controls. Enable shows the crosshair reticule and activates the Anchor
 * object. An interaction ending either reaches the current selectable or switches input to
 * Daydream. Callers can override the laser pointer's maximum distance and later restore the value
 * captured in Start.
 */
using Assets.Scripts.Input;
using InControl;
using UnityEngine;

public class DaydreamControls : GazeControls
{
    public GameObject Anchor;

    /// <summary>
    /// Set only in Start and only when the crosshair is a DaydreamCrosshair; otherwise it stays 0.
    /// </summary>
    protected float defaultMaxLaserDistance;

    protected void Start()
    {
        // The as-cast yields null for other crosshair types, so they are skipped without error.
        DaydreamCrosshair daydreamCrosshair = Crosshair as DaydreamCrosshair;
        if (daydreamCrosshair != null)
        {
            defaultMaxLaserDistance = daydreamCrosshair.LaserPointer.maxLaserDistance;
        }
    }

    public override void Enable()
    {
        Crosshair.EnableCrosshairReticule();
        Anchor.SetActive(true);
    }

    public override void Disable()
    {
        // Deactivates this component's own GameObject rather than the Anchor that Enable turns on.
        gameObject.SetActive(false);
    }

    public override void InteractEnded()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            if (currentSelectable != null)
            {
                currentSelectable.OnInteractEnded();
            }
        }
        else
        {
            // A release while another controller is active only makes Daydream the control type
            // and InControl's active device current; no selectable is notified.
            KTInputManager.Instance.SetControlType(ControlType.Daydream, false);
            KTInputManager.Instance.SetCurrentDevice(InputManager.ActiveDevice);
        }
    }

    public virtual void SetMaxLaserDistance(float newMaxLaserDistance)
    {
        DaydreamCrosshair daydreamCrosshair = Crosshair as DaydreamCrosshair;
        if (daydreamCrosshair != null)
        {
            // The override lasts until ClearMaxLaserDistance runs.
            daydreamCrosshair.LaserPointer.maxLaserDistance = newMaxLaserDistance;
        }
    }

    public virtual void ClearMaxLaserDistance()
    {
        DaydreamCrosshair daydreamCrosshair = Crosshair as DaydreamCrosshair;
        if (daydreamCrosshair != null)
        {
            daydreamCrosshair.LaserPointer.maxLaserDistance = defaultMaxLaserDistance;
        }
    }
}
