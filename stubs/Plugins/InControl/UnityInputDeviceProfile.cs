// Stand-in for InControl's device profiles (InputDeviceProfile, UnityInputDeviceProfile with its
// control mappings and sources, and the AutoDiscover attribute): the VR-only profiles in src/InControl
// set these values; nothing here reads them.
using System;
using UnityEngine;

namespace InControl
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoDiscover : Attribute
    {
    }

    public class InputDeviceProfile
    {
        public string Name;
        public string Meta;
        public float Sensitivity;
        public float LowerDeadZone;
        public float UpperDeadZone;
    }

    public class UnityInputDeviceProfile : InputDeviceProfile
    {
        protected static readonly InputControlSource MouseButton0 = new InputControlSource("Mouse Button 0");
        protected static readonly InputControlSource MouseXAxis = new InputControlSource("Mouse X Axis");
        protected static readonly InputControlSource MouseYAxis = new InputControlSource("Mouse Y Axis");

        public string[] SupportedPlatforms;
        public string[] JoystickNames;
        public InputControlMapping[] ButtonMappings;
        public InputControlMapping[] AnalogMappings;
    }

    public class InputControlMapping
    {
        public string Handle;
        public InputControlType Target;
        public InputControlSource Source;
        public bool Raw;
    }

    /// <summary>
    /// A source here only holds a name and gives no value, unlike InControl's sources, which read
    /// the control they name.
    /// </summary>
    public class InputControlSource
    {
        public readonly string Name;

        public InputControlSource(string name)
        {
            Name = name;
        }
    }

    public class UnityKeyCodeSource : InputControlSource
    {
        public UnityKeyCodeSource(params KeyCode[] keyCodes) : base(string.Join(" + ", keyCodes))
        {
        }
    }
}
