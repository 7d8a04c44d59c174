/*
 * Base VR device with a lazily created singleton: the first read of Instance calls CreateVRDevice,
 * which returns a NullVRDevice, and caches the result in the protected static field. Subclasses
 * implement HMD presence, recentering and reset time. Volume, mirroring and tracked controllers
 * default to unsupported, off or empty.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.VR
{
    public abstract class AbstractVRDevice
    {
        public enum VRDeviceType
        {
            Oculus,
            OpenVR,
            Morpheus,
            Null,
        };

        public static AbstractVRDevice Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = CreateVRDevice();
                }

                return instance;
            }
        }

        protected static AbstractVRDevice instance;

        public Action OnRecenterGameCamera;

        public static VRDeviceType GetCurrentDeviceType()
        {
            // Returns Null whatever hardware is attached.
            return VRDeviceType.Null;
        }

        public abstract bool IsHMDPresent();
        public abstract void RecenterGameCamera();
        public abstract float GetDeviceResetOrientationTime();

        protected static AbstractVRDevice CreateVRDevice() 
        {
            return new Null.NullVRDevice();
        }

        public virtual bool IsVolumeControlSupported() { return false; }
        public virtual float GetVolumeLevel() { return 0.0f; }

        public virtual void SetMirrorDisplay(bool shouldMirror) { }
        public virtual bool IsMirrorDisplay() { return false; }

        /// <summary>
        /// Returns a new empty list on each call rather than null, so callers can iterate without a
        /// check.
        /// </summary>
        public virtual List<KTTrackedController> GetTrackedControllers() { return new List<KTTrackedController>(); }
     }
}
