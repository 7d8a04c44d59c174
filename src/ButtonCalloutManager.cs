/*
 * Holds the icon materials for the gamepad controls, assigned on the component, and exposes the
 * component through the static Instance once it wakes.
 */
using UnityEngine;

/// <summary>
/// The icon materials of the gamepad controls, shown by every ButtonCallout.
/// </summary>
public class ButtonCalloutManager : MonoBehaviour
{
    public static ButtonCalloutManager Instance { get; protected set; }

    public Material IconButton_A;
    public Material IconButton_B;
    public Material IconButton_X;
    public Material IconButton_Y;
    public Material IconButton_Start;
    public Material IconButton_Back;
    public Material Icon_DPad;
    public Material Icon_LeftStick;
    public Material Icon_RightStick;
    public Material Icon_LeftBumper;
    public Material Icon_RightBumper;
    public Material Icon_LeftTrigger;
    public Material Icon_RightTrigger;

    protected void Awake()
    {
        // Each Awake overwrites Instance, so the last manager to wake is the one returned.
        Instance = this;
    }
}
