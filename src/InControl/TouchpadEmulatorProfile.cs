using UnityEngine;

namespace InControl
{
    // NOTE: The 'SupportedPlatforms' is necessary because if it's omitted then InControl will
    // default to supporting everything (weird design choice, I know), and if it contains anything
    // at all, then it will verify that the profile is supported on any platform that this build
    // includes in "All" platforms (i.e. all platforms with an InputDevice, not just desktop platforms
    // since that is what "All" is referring to). The best way to avoid that is to add a fake platform
    // to the list of supported platforms.
    [AutoDiscover]
    public class TouchpadEmulatorProfile : UnityInputDeviceProfile
    {
        public TouchpadEmulatorProfile()
        {
            // Basic info.
            this.Name = "TouchpadEmulatorProfile";
            // Maps mouse input onto touchpad controls so touchpad handling can be driven from a
            // mouse.
            this.Meta = "Use a mouse to emulate the GearVR touchpad";

            // The various platforms this profile supports.
            this.SupportedPlatforms = new[]
            {
                "IfSupportedPlatformsIsEmptyThenInControlWillDefaultToAssumeThisProfileIsSupportedSoWeAddAFakePlatformToPreventThat"
            };

            // Values to help filter out minute joystick movements
            this.Sensitivity = 1.0f;
            // A lower dead zone of 0 and an upper one of 1 keep the full range of mouse movement
            // with nothing filtered.
            this.LowerDeadZone = 0.0f;
            this.UpperDeadZone = 1.0f;

            // Discrete on/off controls.
            this.ButtonMappings = new[]
            {
                // Whether or not the user is touching the touchpad at all.
                new InputControlMapping
                {
                    // Holding the left mouse button counts as a finger resting on the touchpad.
                    Handle = "Touchpad Tap",
                    Target = InputControlType.TouchPadTap,
                    Source = MouseButton0
                },
                
                // Touchpad and Back Button
                // We add a back binding to back since InControl's standard way of detecting it fails on GearVR/Oculus.
                new InputControlMapping
                {
                    Handle = "Touchpad Back Button",
                    Target = InputControlType.Back,
                    Source = new UnityKeyCodeSource(KeyCode.Backspace)
                }
            };

            // Analog-style values that range between -1.0 and 1.0.
            this.AnalogMappings = new[]
            {
                // Touchpad xAxis
                new InputControlMapping
                {
                    // Mouse motion drives the touchpad axes, so dragging the mouse stands in for
                    // swiping across the pad.
                    Handle = "Touchpad X-Axis",
                    Target = InputControlType.TouchPadXAxis,
					Source = MouseXAxis,
					Raw = true
                },

                // Touchpad yAxis
                new InputControlMapping
                {
                    Handle = "Touchpad Y-Axis",
                    Target = InputControlType.TouchPadYAxis,
					Source = MouseYAxis,
					Raw = true
                },
            };
        }
    }
}
