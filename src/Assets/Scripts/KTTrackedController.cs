/*
 * Drives one hand-held VR controller. Each frame it either casts a laser ray for selectables or,
 * in sphere tip mode, tracks which selectable the tip touches and which floating holdable is in
 * reach, then highlights them and tints the body. Button callbacks turn those current targets into
 * interactions or into grabs, which attach the holdable by a FixedJoint whose connected body is
 * this controller's Rigidbody. The fixedJoint, currentHoldable, currentSelectable and
 * isCurrentlyInteracting fields are the shared state, and IsGrabbingObject reads grabbing purely
 * from the joint. ForceGrab places an object in front of the tip and can lock it, so ordinary
 * release calls do nothing until ForceReleaseObject.
 */
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

namespace Assets.Scripts
{
    public class KTTrackedController : MonoBehaviour
    {
        public delegate void OnHapticEventHandler(HapticType type, float intensity);
        public delegate void OnDeselectHandler(Selectable newSelectable);

        public enum HandEnum { Left, Right };
        public enum HapticType
        {
            HoldableSelection,
            InteractiveSelection,
            Grab,
            Interaction,
            Breaking,
            BreakEvent,
            Explosion
        };

        protected static ILog logger = LogManager.GetLogger(typeof(KTTrackedController));
        /// <summary>
        /// While false, SetCurrentHoldable skips adding and removing holdable highlights; the touch
        /// pulse and the body tint still happen.
        /// </summary>
        protected static bool ShowHighlightForHoldables = false;

        /// <summary>
        /// Invoked only through HapticEvent, and only when rumble is enabled; when it is null,
        /// haptic requests are dropped.
        /// </summary>
        public OnHapticEventHandler OnHapticEvent;

        public HandEnum Hand;

        /// <summary>
        /// Chooses between HandleSingleTriggerUpdate and HandleSeparateTriggerUpdate in Update; the
        /// single-trigger path pairs with InteractOrGrabDown and InteractOrGrabReleased.
        /// </summary>
        public bool UseSingleTriggerForGrabbingAndInteracting;

        /// <summary>
        /// BodyGrabZone supplies holdables near the controller body, TipInteractZone is queried
        /// only for whether an interaction is present, and TipZone supplies both selectables and
        /// holdables at the tip.
        /// </summary>
        public OverlapSphereZone BodyGrabZone;
        public OverlapSphereZone TipInteractZone;
        public OverlapSphereZone TipZone;

        public MotionControls Controls;
        public TrackedControllerTip ControllerTip;

        public Renderer BodyRenderer;
        public Color BodyColorIdle;
        public Color BodyColorHoldable;

        /// <summary>
        /// Taken from the held object in GrabObject, not from this controller. Null, or a null
        /// connectedBody, means nothing is grabbed.
        /// </summary>
        protected FixedJoint fixedJoint;
        protected GameObject currentHoldable;
        protected Selectable currentSelectable;
        protected bool isCurrentlyInteracting;
        /// <summary>
        /// Fed from outside through UpdateVelocities and copied onto the released rigidbody, so a
        /// thrown object keeps the hand's motion.
        /// </summary>
        protected Vector3 velocity;
        protected Vector3 angularVelocity;

        /// <summary>
        /// Handed to FloatingHoldable.OnMotionHeld on every grab.
        /// </summary>
        protected float BreakForce = 3000f;
        protected float BreakTorque = 1250f;

        public TextMesh BreakForceValue;

        /// <summary>
        /// Time.time of the menu-button press that started a hold; reset to zero once the hold
        /// ends.
        /// </summary>
        protected float buttonOneHeldTimer;
        protected bool isHoldingMenuButtonForGrab;

        /// <summary>
        /// Set false by ForceGrab with allowRelease false; ReleaseObject then does nothing until
        /// ForceReleaseObject sets it back to true.
        /// </summary>
        protected bool isReleaseAllowed = true;   // Allow objects to be dropped

        /// <summary>
        /// In laser mode only the ray is updated: grab tracking, joint haptics and the menu-hold
        /// timer are all skipped.
        /// </summary>
        protected void Update()
        {
            if (BreakForceValue != null)
            {
                BreakForceValue.text = ControllerTip.DebugMessage;
            }

            if (ControllerTip.TipMode == TrackedControllerTip.TipModeEnum.Laser)
            {
                UpdateLaser();
            }
            else
            {
                // While grabbing, target tracking pauses, so currentHoldable stays the held object
                // and only the stretch haptics run.
                if (IsGrabbingObject())
                {
                    ApplyJointStretchingHaptics();
                }
                else if(UseSingleTriggerForGrabbingAndInteracting)
                {                    
                    HandleSingleTriggerUpdate();
                }
                else
                {
                    HandleSeparateTriggerUpdate();
                }

                // Is user holding currently menu button and the timer has done?
                if (isHoldingMenuButtonForGrab && Time.time - buttonOneHeldTimer > Assets.Scripts.DemoManager.Instance.Settings.MotionControlMenuButtonHoldTime)
                {
                    GrabMenu();                    
                    buttonOneHeldTimer = 0.0f;
                    isHoldingMenuButtonForGrab = false;
                }
            }
        }

        // Called when the object becomes disabled or inactive.
        protected void OnDisable()
        {
            // A locked grab (isReleaseAllowed false) keeps its joint while the controller is
            // disabled.
            if (IsGrabbingObject() && isReleaseAllowed)
            {
                ReleaseObject(false);
            }
        }

        // Called when the object becomes enabled and active.
        protected void OnEnable()
        {
            // fixedJoint lives on the held object, so its gameObject is what to regrab.
            // ForceReleaseObject unlocks; ForceGrab with allowRelease false locks again. If this
            // controller is not the active one, ForceGrab returns early and the object stays
            // released.
            if (IsGrabbingObject() && !isReleaseAllowed)
            {
                // Something force released this object when controller was inactive -> need to regrab it
                GameObject prevTargetGrabbableGO = fixedJoint.gameObject;
                ForceReleaseObject(false);
                ForceGrab(prevTargetGrabbableGO, false, false);
            }
        }

        public void DisableAllRendering()
        {
            ControllerTip.gameObject.SetActive(false);
            BodyRenderer.enabled = false;
        }

        public void EnableAllRendering()
        {
            ControllerTip.gameObject.SetActive(true);
            BodyRenderer.enabled = true;
        }

        protected void HandleSeparateTriggerUpdate()
        {
            // When interaction is disallowed, currentSelectable keeps its last value instead of
            // being cleared.
            if (Controls.IsInteractionAllowed)
            {
                SetCurrentSelectable(TipZone.GetSelectable());
            }

            SetCurrentHoldable(BodyGrabZone.GetFloatingHoldableGO());
        }

        /// <summary>
        /// An interaction under the tip wins and clears the holdable, so the single trigger cannot
        /// both grab and interact; otherwise a tip holdable is preferred over one near the body.
        /// </summary>
        protected void HandleSingleTriggerUpdate()
        {
            if (Controls.IsInteractionAllowed && TipInteractZone.HasInteraction())
            {
                SetCurrentSelectable(TipZone.GetSelectable());
                SetCurrentHoldable(null);
            }
            else
            {
                // Highlight the floating holdable in a zone we're in right now
                GameObject tempHoldable = TipZone.GetFloatingHoldableGO();
                if (tempHoldable != null)
                {
                    SetCurrentHoldable(tempHoldable);
                }
                else
                {
                    SetCurrentHoldable(BodyGrabZone.GetFloatingHoldableGO());
                }
            }
        }

        /// <summary>
        /// Measures how far the held object's pivot has drifted from the joint anchor on the
        /// controller. Example: a distance of 0.0875 gives (0.0875-0.025)/0.125 = 0.5. Lerp clamps,
        /// so beyond 0.15 the intensity stays 1, and below 0.025 no pulse is sent.
        /// </summary>
        protected void ApplyJointStretchingHaptics()
        {
            if (!fixedJoint.gameObject.activeInHierarchy)
            {
                return;
            }

            Vector3 worldPoint = fixedJoint.connectedBody.transform.TransformPoint(fixedJoint.connectedAnchor);
            float dist = (fixedJoint.transform.position - worldPoint).magnitude;
            float minDist = 0.025f;
            float maxDist = 0.15f;

            if (dist > minDist)
            {
                float intensity = Mathf.Lerp(0.0f, 1.0f, (dist - minDist) / (maxDist - minDist));
                HapticEvent(HapticType.Breaking, intensity);
            }
        }

        /// <summary>
        /// Stores the values only; they take effect on the next ReleaseObject.
        /// </summary>
        public void UpdateVelocities(Vector3 velocity, Vector3 angularVelocity)
        {
            this.velocity = velocity;
            this.angularVelocity = angularVelocity;
        }

        /// <summary>
        /// Unlike InteractDown, a press on an inactive controller is simply ignored.
        /// </summary>
        public void GrabDown()
        {
            if (KTInputManager.Instance.IsActiveController(Controls))
            {
                if (!IsGrabbingObject())
                {
                    GrabObject();
                }
            }
        }

        public void GrabReleased()
        {
            if (currentHoldable != null)
            {
                ReleaseObject(false);
            }
        }

        /// <summary>
        /// A press on a controller that is not active switches input to motion control instead of
        /// interacting.
        /// </summary>
        public void InteractDown()
        {
            if (KTInputManager.Instance.IsActiveController(Controls))
            {
                Interact();
            }
            else
            {
                KTInputManager.Instance.SetControlType(ControlType.Motion, false);
            }
        }

        public void InteractReleased()
        {
            InteractEnded();
        }

        /// <summary>
        /// Priority: laser mode interacts; otherwise, when not already grabbing, a selectable at
        /// the tip is interacted with before a holdable is grabbed.
        /// </summary>
        public void InteractOrGrabDown()
        {
            if (KTInputManager.Instance.IsActiveController(Controls))
            {
                if (ControllerTip.TipMode == TrackedControllerTip.TipModeEnum.Laser)
                {
                    Interact();
                }
                else if (!IsGrabbingObject())
                {
                    if (TipZone.HasInteraction())
                    {
                        Interact();
                    }
                    else if (currentHoldable != null)
                    {
                        // Check here that the holdable which we're aiming at is not
                        // already held by some arm (this is the case if one touches two arms together).
                        if (!TipInteractZone.HasInteraction() || currentHoldable.GetComponent<FixedJoint>() == null ||
                            currentHoldable.GetComponent<FixedJoint>().connectedBody == null)
                        {
                            GrabObject();
                        }
                    }
                }
            }
            else
            {
                KTInputManager.Instance.SetControlType(ControlType.Motion, false);
            }
        }

        /// <summary>
        /// Releases the grab and ends any interaction, because the single trigger may have started
        /// either one.
        /// </summary>
        public void InteractOrGrabReleased()
        {
            if (IsGrabbingObject())
            {
                ReleaseObject(false);
            }

            InteractEnded();
        }

        /// <summary>
        /// A joint whose connected body was cleared counts as not grabbing, even if the component
        /// still exists.
        /// </summary>
        protected bool IsGrabbingObject()
        {
            return fixedJoint != null && fixedJoint.connectedBody != null;
        }

        /// <summary>
        /// The pulse fires only for a newly touched holdable not already jointed to a body. The
        /// holdable tint needs no FixedJoint at all, so a holdable whose joint has no connected
        /// body gets the pulse but the idle colour.
        /// </summary>
        protected void SetCurrentHoldable(GameObject newHoldable)
        {
            if (currentHoldable != null && newHoldable != currentHoldable && ShowHighlightForHoldables)
            {
                currentHoldable.GetComponent<Selectable>().RemoveHighlight();
            }

            // This selectable is the new holdable obj we touched (was not touched before).
            if (newHoldable != null && newHoldable != currentHoldable)
            {
                if (ShowHighlightForHoldables)
                {
                    newHoldable.GetComponent<Selectable>().AddHighlight();
                }

                // Assures that holdable was not already held by another arm.
                if (newHoldable.GetComponent<FixedJoint>() == null || 
                    newHoldable.GetComponent <FixedJoint>().connectedBody == null)
                {
                    HapticEvent(HapticType.HoldableSelection, 1f);
                }
            }

            currentHoldable = newHoldable;

            if (currentHoldable != null && newHoldable.GetComponent<FixedJoint>() == null)
            {
                BodyRenderer.material.SetColor("_Color", BodyColorHoldable);
            }
            else
            {
                BodyRenderer.material.SetColor("_Color", BodyColorIdle);
            }
        }

        /// <summary>
        /// Frozen while interacting; InteractEnded and ClearSelection clear the flag first so their
        /// null can get through. Passing the current selectable again changes nothing, while
        /// passing null resets the tip to Idle.
        /// </summary>
        protected void SetCurrentSelectable(Selectable selectable)
        {
            if (isCurrentlyInteracting)
            {
                return;     // Will be null'ed when interaction is finished
            }
            
            bool hasChanged = currentSelectable != selectable;
            if (hasChanged && currentSelectable != null)
            {
                currentSelectable.RemoveHighlight();
            }

            currentSelectable = selectable;
            if (currentSelectable != null)
            {
                if (hasChanged)
                {
                    currentSelectable.AddHighlight();

                    // Highlight types other than these two leave the tip state unchanged.
                    switch (currentSelectable.Highlight.GetHighlightType())
                    {
                        case Highlightable.HighlightTypeEnum.Selection:
                            ChangeTipState(TrackedControllerTip.TipStateEnum.Selectable);
                            break;
                        case Highlightable.HighlightTypeEnum.Interaction:
                            ChangeTipState(TrackedControllerTip.TipStateEnum.Interactive);
                            break;
                    }

                    HapticEvent(HapticType.InteractiveSelection, 1.0f);
                }
            }
            else
            {
                ChangeTipState(TrackedControllerTip.TipStateEnum.Idle);
            }
        }

        /// <summary>
        /// Any requested state is overridden to Hidden while an object is held.
        /// </summary>
        protected void ChangeTipState(TrackedControllerTip.TipStateEnum tipState)
        {
            if (IsGrabbingObject())
            {
                ControllerTip.ChangeTipState(TrackedControllerTip.TipStateEnum.Hidden);
            }
            else
            {
                ControllerTip.ChangeTipState(tipState);
            }
        }

        /// <summary>
        /// The joint is looked up on the holdable right after OnMotionHeld, so IsGrabbingObject
        /// becomes true only if that call leaves a FixedJoint with a connected body there. The
        /// Selectable's OnMotionHeld and OnInteract run even when the holdable has no
        /// FloatingHoldable.
        /// </summary>
        protected void GrabObject()
        {
            if (currentHoldable != null && !IsGrabbingObject())
            {
                if (currentHoldable.GetComponent<FloatingHoldable>() != null)
                {
                    currentHoldable.GetComponent<FloatingHoldable>().OnMotionHeld(GetComponent<Rigidbody>(), BreakForce, BreakTorque);

                    fixedJoint = currentHoldable.GetComponent<FixedJoint>();
                    
                    BodyRenderer.enabled = false;

                    ChangeTipState(TrackedControllerTip.TipStateEnum.Hidden);
                    SetCurrentSelectable(null);

                    HapticEvent(HapticType.Grab, 1f);
                }

                if (currentHoldable.GetComponent<Selectable>() != null)
                {
                    currentHoldable.GetComponent<Selectable>().OnMotionHeld();
                    if (currentHoldable.GetComponent<Selectable>().OnInteract != null)
                    {
                        currentHoldable.GetComponent<Selectable>().OnInteract.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Clears any lock set by ForceGrab, so the release always proceeds.
        /// </summary>
        public void ForceReleaseObject(bool jointBroke)
        {
            isReleaseAllowed = true;
            ReleaseObject(jointBroke);
        }

        /// <summary>
        /// The joint is only torn down when it connects to this controller's Rigidbody; otherwise
        /// only the highlight and currentHoldable are cleared. jointBroke true means the joint is
        /// already broken, so it is not destroyed here.
        /// </summary>
        public void ReleaseObject(bool jointBroke)
        {
            if (isReleaseAllowed)
            {
                if (currentHoldable != null)
                {
                    Rigidbody rigidbody = currentHoldable.GetComponent<Rigidbody>();

                    if (fixedJoint != null && fixedJoint.connectedBody == GetComponent<Rigidbody>())
                    {
                        if (!jointBroke)
                        {
                            // Removed immediately rather than at the end of the frame, so later
                            // FixedJoint checks in the same frame already see it gone.
                            DestroyImmediate(fixedJoint);
                        }
                        fixedJoint = null;

                        if (rigidbody != null)
                        {
                            rigidbody.velocity = velocity;
                            rigidbody.angularVelocity = angularVelocity;
                            // Raised so a fast spin carried over from the hand is not cut down by
                            // the rigidbody's default angular-speed cap.
                            rigidbody.maxAngularVelocity = 100;
                        }

                        if (currentHoldable.GetComponent<FloatingHoldable>().OnLetGo != null)
                        {
                            currentHoldable.GetComponent<FloatingHoldable>().OnLetGo.Invoke();
                        }

                        ChangeTipState(TrackedControllerTip.TipStateEnum.Idle);
                    }
                    
                    currentHoldable.GetComponent<Selectable>().RemoveHighlight();

                    SetCurrentHoldable(null);
                }

                if (jointBroke)
                {
                    HapticEvent(KTTrackedController.HapticType.BreakEvent, 1.0f);
                }

                // The body is shown again even when nothing was held.
                BodyRenderer.enabled = true;
            }
        }

        public void HandleAnyButtonPress()
        {
            if (Controls != null)
            {
                Controls.HandleAnyButtonPress();
            }
        }

        /// <summary>
        /// Checks both this controller's flag and the selectable's own state, so a selectable
        /// already in use by another controller is not triggered twice. The flag then freezes
        /// SetCurrentSelectable.
        /// </summary>
        public void Interact()
        {
            if (currentSelectable != null && !isCurrentlyInteracting && !currentSelectable.IsInteracting())
            {
                currentSelectable.HandleInteract();

                HapticEvent(HapticType.Interaction, 1.0f);
                isCurrentlyInteracting = true;
            }
        }

        // Interaction trigger has been lifted: end the ongoing interaction and clear the selection
        public void InteractEnded()
        {
            if (currentSelectable != null && isCurrentlyInteracting)
            {
                // Cleared before SetCurrentSelectable(null), which would otherwise return early
                // and leave the selection in place.
                isCurrentlyInteracting = false;
                currentSelectable.OnInteractEnded();

                SetCurrentSelectable(null);
            }
            else
            {
                isCurrentlyInteracting = false;
            }
        }

        // Clears the current selection.
        public void ClearSelection()
        {
            // Unlike InteractEnded, this does not call OnInteractEnded on the selectable.
            isCurrentlyInteracting = false;
            SetCurrentSelectable(null);
        }        

        public void SetTipMode(TrackedControllerTip.TipModeEnum mode)
        {
            ControllerTip.SetTipMode(mode);
        }

        protected void UpdateLaser()
        {
            bool hitSelectable = false;

            // Only colliders on layer 11 can be hit, up to 100 units away.
            int layerMask = (1 << 11);

            Ray ray = new Ray(ControllerTip.transform.position, ControllerTip.transform.forward);
            Debug.DrawRay(ray.origin, ray.direction);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, 100.0f, layerMask))
            {
                if (raycastHit.collider.gameObject.GetComponent<SelectableArea>() != null &&
                    raycastHit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                {
                    Selectable newSelectable = raycastHit.collider.gameObject.GetComponent<SelectableArea>().Selectable;
                    SetCurrentSelectable(newSelectable);
                    hitSelectable = true;
                }
            }

            // Any miss, or a hit without a SelectableArea that has a Selectable, clears the
            // selection.
            if (!hitSelectable && currentSelectable != null)
            {
                SetCurrentSelectable(null);
            }
        }

        public void HapticEvent(HapticType type, float intensity)
        {
            // Checked on every call, so changing the rumble setting takes effect immediately.
            if (PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled)
            {
                if (OnHapticEvent != null)
                {
                    OnHapticEvent.Invoke(type, intensity);
                }
            }
        }

        /// <summary>
        /// When a hold time is configured and the menu is not already held, this only starts the
        /// timer, and Update grabs once it expires. Otherwise GrabMenu runs at once; if the menu is
        /// already held, its dropIfAlreadyHolding true only releases it.
        /// </summary>
        public void GrabMenuDown()
        {
            if (DemoManager.Instance != null && DemoManager.Instance.Settings != null &&
               DemoManager.Instance.Settings.MotionControlMenuButtonHoldTime > 0.0f && !IsHoldingMenu())
            {
                // Is holding behaviour defined. (The button needs to be held for the configured time to get the menu into the scene).
                isHoldingMenuButtonForGrab = true;
                buttonOneHeldTimer = Time.time;  
            }
            else
            {
                GrabMenu();
            }
        }

        /// <summary>
        /// Letting go before the hold time expires cancels the pending menu grab.
        /// </summary>
        public void GrabMenuReleased()
        {
            isHoldingMenuButtonForGrab = false;
            buttonOneHeldTimer = 0.0f;
        }

        protected void GrabMenu()
        {
            if (SceneManager.Instance != null && SceneManager.Instance.CurrentRoom != null &&
                SceneManager.Instance.CurrentRoom.MainMenu != null)
            {
                // allowRelease false locks the menu in the hand until something calls
                // ForceReleaseObject.
                ForceGrab(SceneManager.Instance.CurrentRoom.MainMenu.gameObject, true, false);
            }
        }

        /// <summary>
        /// Returns a boolean informing if the controller is currently holding main menu.
        /// </summary>
        /// <returns>true if currently holding menu.</returns>
        public bool IsHoldingMenu()
        {
            // Returns false whenever there is no scene manager, room or main menu.
            if (SceneManager.Instance != null && SceneManager.Instance.CurrentRoom != null &&
                SceneManager.Instance.CurrentRoom.MainMenu != null)
            {
                // Is this controller currently holding the menu/main menu.
                return IsGrabbingObject() && currentHoldable == SceneManager.Instance.CurrentRoom.MainMenu.gameObject;
            }

            return false;
        }

        /// <summary>
        /// Controller immediately holds given object and tries to fit it in the virtual hand.
        /// </summary>
        /// <param name="objectToHold">Gameobject to hold.</param>
        /// <param name="dropIfAlreadyHolding">If true; controller will first release the object if it is currently holding it.</param>
        /// <param name="allowRelease">If false; the object cannot be dropped until it is force released.</param>
        public void ForceGrab(GameObject objectToHold, bool dropIfAlreadyHolding, bool allowRelease)
        {
            // Inactive controllers ignore forced grabs entirely.
            if (!KTInputManager.Instance.IsActiveController(Controls))
            {
                return;
            }

            // True only when the object is already attached by this controller.
            bool previouslyHold = IsGrabbingObject() && currentHoldable == objectToHold;
            
            if (IsGrabbingObject())
            {
                // A different held object is always dropped first. The same object is dropped only
                // when dropIfAlreadyHolding is true, and then it is not regrabbed, which makes
                // repeated calls toggle it.
                if (!previouslyHold || dropIfAlreadyHolding)
                {
                    ForceReleaseObject(false);
                }
            }

            if (!previouslyHold)
            {
                // Parents the object to the controller only to set its local pose, then restores
                // the old parent so the object keeps that world pose. Example: on the left hand it
                // sits at tip + (0.125, 0, 0.125); on the right hand x becomes -0.125. Both are
                // tilted -35 degrees about x.
                Transform oldParent = objectToHold.transform.parent;
                objectToHold.transform.parent = transform;
                Vector3 posDiff = new Vector3(0.125f, 0f, 0.125f);
                if (Hand == HandEnum.Right)
                {
                    posDiff.x = -posDiff.x;
                }
                objectToHold.transform.localPosition = ControllerTip.transform.localPosition + posDiff;
                objectToHold.transform.localRotation = Quaternion.Euler(-35f, 0, 0);
                objectToHold.transform.parent = oldParent;

                // GrabObject reads currentHoldable, so it must be set first. The lock is applied
                // after the release above, because ForceReleaseObject reset it to true.
                SetCurrentHoldable(objectToHold);
                isReleaseAllowed = allowRelease;
                GrabObject();
            }
        }
    }
}
