using UnityEngine;
using Assets.Scripts.Input;

public abstract class AbstractControls : MonoBehaviour
{
    /// <summary>
    /// Shared surface for each input scheme; the virtual members are empty so a scheme overrides
    /// only what it needs.
    /// </summary>
    public abstract void ResetRotation();

    /// <summary>
    /// Does the current control type have an opportunity to activate when a floating object gets too close.
    /// </summary>
    public abstract bool ShouldPushFloatingHoldablesBackFromCamera();

    /// <summary>
    /// Some controls have an animation when a user mouses over an interactable such as a hold to start/end. This controls if in the current control mode that animation should occur.
    /// </summary>
    public abstract bool HighlightOnInteraction();

    public virtual void ClearSelection()
    {
    }

    /// <summary>
    /// Update the controls mode
    /// </summary>
    /// <param name="mode">The mode to set to</param>
    public virtual void SetControlsMode(ControlsMode mode)
    {
    }

    public virtual void DisableInteraction()
    {
    }

    public virtual void EnableInteraction()
    {
    }

    /// <summary>
    /// Normal is the first member, so a default ControlsMode value is Normal.
    /// </summary>
    public enum ControlsMode {
        Normal,
        Menu
    }
}
