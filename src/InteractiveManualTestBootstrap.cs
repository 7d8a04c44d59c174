/*
 * Wires one SelectableManager into both the manual and its controls in Awake. It then hands the
 * manual to the controls in Start, after every Awake has run. Each frame, any key swaps the
 * controls to the Null device; otherwise a button press on the active device swaps them to that
 * device.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveManualTestBootstrap : MonoBehaviour
{
    public InteractiveManual InteractiveManual;
    public SelectableManager SelectableManager;
    public InteractiveManualControls InteractiveManualControls;

    public void Awake()
    {
        InteractiveManual.SelectableManager = SelectableManager;
        InteractiveManualControls.SelectableManager = SelectableManager;
    }

    public void Start()
    {
        InteractiveManualControls.SetInteractiveManual(InteractiveManual);
    }

    private void Update()
    {
        if (InControl.InputManager.AnyKeyIsPressed)
        {
            InteractiveManualControls.ReplaceWithNewDevices(new List<InControl.InputDevice>() { InControl.InputDevice.Null });
        }
        else if (InControl.InputManager.ActiveDevice.AnyButton.WasPressed)
        {
            InteractiveManualControls.ReplaceWithNewDevices(new List<InControl.InputDevice>() { InControl.InputManager.ActiveDevice });
        }
    }
}
