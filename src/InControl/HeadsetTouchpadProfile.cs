/*
 * InControl device profile, found through AutoDiscover and limited to Android, that presents a
 * headset touchpad as an input device. The primary mouse button becomes TouchPadTap, the Escape
 * key becomes Back, and mouse movement on X and Y becomes the touchpad axes. These are the
 * controls TouchpadControls reads.
 */
using UnityEngine;

namespace InControl {
    [AutoDiscover]
    public class HeadsetTouchpadProfile : UnityInputDeviceProfile {
        public HeadsetTouchpadProfile() {
            Name = "Headset Touchpad";
            Meta = "Headset Touchpad";

            SupportedPlatforms = new[] { "Android" };

            Sensitivity = 1.0f;
            // Sensitivity 1 leaves values unscaled. Values within 0.1 of rest count as zero.
            LowerDeadZone = 0.1f;

            ButtonMappings = new[] {
                new InputControlMapping {
                    // TouchpadControls measures swipes with Input.mousePosition while this control
                    // is held, so mouse button 0 stands for finger contact.
                    Handle = "Touchpad Tap",
                    Target = InputControlType.TouchPadTap,
                    Source = MouseButton0
                },
                new InputControlMapping {
                    Handle = "Touchpad Back Button",
                    Target = InputControlType.Back,
                    Source = new UnityKeyCodeSource(new[] { KeyCode.Escape })
                }
            };

            AnalogMappings = new[] {
                new InputControlMapping {
                    Handle = "Touchpad X-Axis",
                    Target = InputControlType.TouchPadXAxis,
                    Source = MouseXAxis,
                    Raw = true
                },
                new InputControlMapping {
                    Handle = "Touchpad Y-Axis",
                    Target = InputControlType.TouchPadYAxis,
                    Source = MouseYAxis,
                    Raw = true
                }
            };
        }
    }
}
