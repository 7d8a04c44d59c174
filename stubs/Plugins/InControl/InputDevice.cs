// Stand-in for InControl.InputDevice: a gamepad with one control per InputControlType, the stick
// axes and AnyButton. The host sets a control's value with SetControlValue; the value holds until
// changed and is taken in at the next frame's update. InputDevice.Null is the device with no input.
using System;
using System.Collections.Generic;

namespace InControl
{
    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice("None");

        private static readonly InputControlType[] buttons =
        {
            InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
            InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger,
            InputControlType.Back, InputControlType.Select, InputControlType.Start, InputControlType.Options, InputControlType.Command
        };

        private readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();
        private readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();

        public InputDevice(string name)
        {
            Name = name;
            Meta = name;
            foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
            {
                controls[type] = new InputControl();
            }
            LeftStickX = new InputControl();
            LeftStickY = new InputControl();
            RightStickX = new InputControl();
            RightStickY = new InputControl();
            AnyButton = new InputControl();
        }

        public string Name { get; private set; }
        public string Meta { get; private set; }

        public bool IsSupportedOnThisPlatform
        {
            get { return true; }
        }

        public InputControl Action1 { get { return controls[InputControlType.Action1]; } }
        public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
        public InputControl Action3 { get { return controls[InputControlType.Action3]; } }
        public InputControl Action4 { get { return controls[InputControlType.Action4]; } }
        public InputControl LeftBumper { get { return controls[InputControlType.LeftBumper]; } }
        public InputControl RightBumper { get { return controls[InputControlType.RightBumper]; } }
        public InputControl LeftTrigger { get { return controls[InputControlType.LeftTrigger]; } }
        public InputControl RightTrigger { get { return controls[InputControlType.RightTrigger]; } }

        /// <summary>Right minus left of the left stick.</summary>
        public InputControl LeftStickX { get; private set; }
        /// <summary>Up minus down of the left stick.</summary>
        public InputControl LeftStickY { get; private set; }
        public InputControl RightStickX { get; private set; }
        public InputControl RightStickY { get; private set; }

        /// <summary>Pressed while any face button, bumper, trigger or menu button is.</summary>
        public InputControl AnyButton { get; private set; }

        public InputControl GetControl(InputControlType controlType)
        {
            return controls[controlType];
        }

        /// <summary>
        /// No rumble without a device.
        /// </summary>
        public void Vibrate(float intensity)
        {
        }

        /// <summary>
        /// For the host: sets a control (buttons and stick directions 0..1) from the next frame on,
        /// until set again.
        /// </summary>
        public void SetControlValue(InputControlType controlType, float value)
        {
            values[controlType] = value;
        }

        /// <summary>
        /// Takes in the values set for this frame; true when a control went down.
        /// </summary>
        internal bool Update()
        {
            bool pressed = false;
            foreach (KeyValuePair<InputControlType, InputControl> pair in controls)
            {
                float value;
                values.TryGetValue(pair.Key, out value);
                pair.Value.Commit(value);
                pressed |= pair.Value.WasPressed;
            }
            LeftStickX.Commit(Value(InputControlType.LeftStickRight) - Value(InputControlType.LeftStickLeft));
            LeftStickY.Commit(Value(InputControlType.LeftStickUp) - Value(InputControlType.LeftStickDown));
            RightStickX.Commit(Value(InputControlType.RightStickRight) - Value(InputControlType.RightStickLeft));
            RightStickY.Commit(Value(InputControlType.RightStickUp) - Value(InputControlType.RightStickDown));
            AnyButton.Commit(Array.Exists(buttons, b => controls[b].IsPressed) ? 1f : 0f);
            return pressed;
        }

        private float Value(InputControlType controlType)
        {
            return controls[controlType].Value;
        }
    }
}
