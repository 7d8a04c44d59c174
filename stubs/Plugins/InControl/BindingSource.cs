// Stand-in for InControl's binding sources (a device control or a key combination bound to a player
// action) and KeyCombo, as the bindings display reads them.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace InControl
{
    public enum BindingSourceType
    {
        DeviceBindingSource,
        KeyBindingSource
    }

    public abstract class BindingSource
    {
        public abstract string DeviceName { get; }

        public abstract BindingSourceType BindingSourceType { get; }

        internal abstract float GetValue(InputDevice device);
    }

    public class DeviceBindingSource : BindingSource
    {
        private readonly PlayerAction action;

        internal DeviceBindingSource(InputControlType control, PlayerAction action)
        {
            Control = control;
            this.action = action;
        }

        public InputControlType Control { get; private set; }

        /// <summary>
        /// The name of the device the action's set reads, or "Controller" when that is no device.
        /// </summary>
        public override string DeviceName
        {
            get
            {
                InputDevice device = action.Owner.ReadDevice;
                return device == InputDevice.Null ? "Controller" : device.Name;
            }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        internal override float GetValue(InputDevice device)
        {
            return device.GetControl(Control).Value;
        }
    }

    public class KeyBindingSource : BindingSource
    {
        internal KeyBindingSource(KeyCombo keyCombo)
        {
            Control = keyCombo;
        }

        public KeyCombo Control { get; private set; }

        public override string DeviceName
        {
            get { return "Keyboard"; }
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        internal override float GetValue(InputDevice device)
        {
            return Control.IsPressed ? 1f : 0f;
        }
    }

    /// <summary>
    /// Keys that count as pressed while all of them are down (read through UnityEngine.Input).
    /// </summary>
    public class KeyCombo
    {
        private readonly List<Key> keys = new List<Key>();

        public KeyCombo()
        {
        }

        internal KeyCombo(Key[] keys)
        {
            this.keys.AddRange(keys);
        }

        internal bool IsPressed
        {
            get
            {
                return keys.Count > 0 && keys.TrueForAll(key =>
                {
                    // Key names match KeyCode names, with "Pad" for "Keypad"; a key the engine lacks
                    // is never down.
                    KeyCode keyCode;
                    return Enum.TryParse(key.ToString().Replace("Pad", "Keypad"), out keyCode) && UnityEngine.Input.GetKey(keyCode);
                });
            }
        }

        /// <summary>
        /// The keys' names spelled out, e.g. "Left Arrow", joined by " + ".
        /// </summary>
        public override string ToString()
        {
            return string.Join(" + ", keys.ConvertAll(key => Regex.Replace(key.ToString(), "(?<=[a-z])(?=[A-Z0-9])", " ")));
        }
    }
}
