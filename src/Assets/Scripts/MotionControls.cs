/*
 * Implements AbstractControls for motion controllers by spreading each call over the tracked
 * controllers the VR device reports. Start points every controller's Controls back at this object.
 * It holds the interaction-allowed flag that controllers read each frame and exposes an
 * OnAnyButtonPress callback. Most methods fetch the controller list from AbstractVRDevice again
 * before iterating, but SetControlsMode uses the stored list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.VR;

namespace Assets.Scripts
{
    public class MotionControls : AbstractControls
    {
        public List<KTTrackedController> Controllers;
        /// <summary>
        /// Invoked by HandleAnyButtonPress, which controllers reach through
        /// KTTrackedController.HandleAnyButtonPress.
        /// </summary>
        public Action OnAnyButtonPress;

        /// <summary>
        /// Read by KTTrackedController each frame before it takes a selectable from the tip zone;
        /// when false, selections stop updating.
        /// </summary>
        public bool IsInteractionAllowed { get; protected set; }

        /// <summary>
        /// Only controllers in this first list get Controls assigned; later lookups do not rewire.
        /// </summary>
        protected new void Start()
        {
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();

            foreach (KTTrackedController controller in Controllers)
            {
                controller.Controls = this;
            }

            IsInteractionAllowed = true;
        }

        public override bool HighlightOnInteraction()
        {
            return false;
        }

        public override void ResetRotation()
        {
            // Do nothing
        }

        public override bool ShouldPushFloatingHoldablesBackFromCamera()
        {
            return false;
        }

        public bool IsActiveController()
        {            
            return KTInputManager.Instance.IsActiveController(this);
        }

        /// <summary>
        /// Unhides the controllers.
        /// </summary>
        public void Enable()
        {
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();

            foreach (var controller in Controllers)
            {
                controller.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the controllers.
        /// </summary>
        public void Disable()
        {
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();
            
            foreach (var controller in Controllers)
            {
                controller.gameObject.SetActive(false); 
            }
        }

        public void HandleAnyButtonPress()
        {
            if (OnAnyButtonPress != null)
            {
                OnAnyButtonPress();
            }
        }

        /// <summary>
        /// Each controller drops its selection and interaction flag without OnInteractEnded being
        /// called.
        /// </summary>
        public override void ClearSelection()
        {
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();

            foreach (KTTrackedController controller in Controllers)
            {
                controller.ClearSelection();
            }
        }

        public override void EnableInteraction()
        {
            IsInteractionAllowed = true;
        }

        public override void DisableInteraction()
        {
            IsInteractionAllowed = false;
        }
        
        /// <summary>
        /// Uses the forced release, so grabs locked by ForceGrab are dropped too.
        /// </summary>
        public void ReleaseObjects()
        {            
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();

            foreach (KTTrackedController controller in Controllers)
            {
                controller.ForceReleaseObject(false);
            }
        }

        /// <summary>
        /// Controller will immediately hold the given object.
        /// </summary>
        /// <param name="go">Gameobject which we want to grab.</param>
        public void ForceGrab(GameObject go, bool allowRelease)
        {
            KTTrackedController.HandEnum hand = KTTrackedController.HandEnum.Left;

            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();
            foreach (KTTrackedController controller in Controllers)
            {
                if (controller.Hand == hand)
                {
                    controller.ForceGrab(go, false, allowRelease);
                }
            }
        }

        /// <summary>
        /// Menu mode switches tips to the laser, Normal to the sphere, and other modes leave tips
        /// as they are.
        /// </summary>
        public override void SetControlsMode(AbstractControls.ControlsMode mode)
        {
            foreach (KTTrackedController controller in Controllers)
            {
                switch (mode)
                {
                    case AbstractControls.ControlsMode.Menu:
                        controller.SetTipMode(TrackedControllerTip.TipModeEnum.Laser);
                        break;
                    case AbstractControls.ControlsMode.Normal:
                        controller.SetTipMode(TrackedControllerTip.TipModeEnum.Sphere);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the same event to every controller; each one still checks the rumble setting.
        /// </summary>
        public void AddHapticEvent(KTTrackedController.HapticType hapticType, float intensity)
        {
            Controllers = AbstractVRDevice.Instance.GetTrackedControllers();
            foreach (KTTrackedController controller in Controllers)
            {
                controller.HapticEvent(hapticType, intensity);
            }
        }
    }
}
