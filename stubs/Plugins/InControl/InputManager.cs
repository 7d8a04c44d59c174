// Stand-in for InControl.InputManager (the gamepad plug-in's manager): the attached devices and the
// active one, updated once a frame before the behaviours' Update, together with every player action
// set. There is no device scan: the host attaches a device (a gamepad) and sets its controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();
        private static readonly List<PlayerActionSet> actionSets = new List<PlayerActionSet>();
        private static KeyCode[] allKeys;

        static InputManager()
        {
            ActiveDevice = InputDevice.Null;
            EngineLoop.BeforeUpdate += Update;
            EngineLoop.OnReset += delegate
            {
                devices.Clear();
                actionSets.Clear();
                ActiveDevice = InputDevice.Null;
                OnDeviceAttached = null;
                OnDeviceDetached = null;
            };
        }

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return devices.AsReadOnly(); }
        }

        /// <summary>
        /// The device that last had a control pressed; InputDevice.Null until one has.
        /// </summary>
        public static InputDevice ActiveDevice { get; private set; }

        public static string Platform
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static bool AnyKeyIsPressed
        {
            get
            {
                if (allKeys == null)
                {
                    allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
                }
                return Array.Exists(allKeys, key => UnityEngine.Input.GetKey(key));
            }
        }

        /// <summary>
        /// For the host: adds a device (e.g. `new InputDevice("Gamepad")`) and raises OnDeviceAttached.
        /// </summary>
        public static void AttachDevice(InputDevice device)
        {
            if (!devices.Contains(device))
            {
                devices.Add(device);
                if (OnDeviceAttached != null)
                {
                    OnDeviceAttached(device);
                }
            }
        }

        internal static void AddActionSet(PlayerActionSet actionSet)
        {
            actionSets.Add(actionSet);
        }

        private static void Update()
        {
            foreach (InputDevice device in devices)
            {
                if (device.Update())
                {
                    ActiveDevice = device;
                }
            }
            foreach (PlayerActionSet actionSet in actionSets)
            {
                actionSet.Update();
            }
        }
    }
}
