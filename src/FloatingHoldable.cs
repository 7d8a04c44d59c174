/*
 * Lets the player pick up an object, hold it floating in front of a target transform, and put it
 * back. Tweens never move the object directly: they move a hidden proxy transform, and FixedUpdate
 * copies the proxy's pose into the rigidbody according to HoldState. Hold starts a focus tween and
 * sets Held, LetGo tweens back to the rest pose and turns Idle on completion, and Reset snaps back
 * at once. Under motion controls a FixedJoint ties the object to a controller, and while the
 * object is Idle a check can schedule an automatic reset.
 */
using UnityEngine;
using System.Collections;
using log4net;
using UnityEngine.Serialization;
using System;
using DarkTonic.MasterAudio;
using Assets.Scripts;
using Assets.Scripts.Input;

// Representation of arbitrary objects that the player can pick up.
public class FloatingHoldable : MonoBehaviour
{
    public enum HoldStateEnum
    {
        Held,
        ReturningToPosition,
        Idle
    }

    public static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// The anchor in front of the player; positions, pushback direction and focus rotations are all
    /// measured from its transform.
    /// </summary>
    public HoldableTarget HoldableTarget;
    public Quaternion BaseRotation = Quaternion.identity;
    public float FocusDistance = 0.63f;
    /// <summary>
    /// Depth from the camera below which a held object is eased back along the target's forward
    /// axis.
    /// </summary>
    protected float MinimumDistance = 0.4f;
    [Tooltip("Used when focusing and defocusing a module, etc. rather than picking up and putting down an object.")]
    public float FocusTime = 0.2f;
    [Tooltip("Used when picking up an object rather than focusing on a module, etc.")]
    public float PickupTime = 0.3f;
    [Tooltip("Used when putting down an object rather than defocusing on a module, etc.")]
    public float ReturnToPositionTime = 0.3f;

    protected float currentPushbackAmount;
    /// <summary>
    /// Hidden proxy that every LeanTween here animates; it is created in Initialize, so Focus,
    /// LetGo and FixedUpdate need Initialize to have run first.
    /// </summary>
    protected Transform tempTweenTransform;
    [NonSerialized]
    public float punchAmount;
    protected Vector3 punchAxis;
    public FaceEnum ActiveFace;
    [Tooltip("If only one face is provided it will be ignored. Set this array only if there is more than one face. Only one FaceSelectable should be provided for each face.")]
    public FaceSelectable[] Faces;
    public bool RestrictRotation = true;
    /// <summary>
    /// Spawn pose captured in Initialize; LetGo, Reset and the auto reset distance check all return
    /// to or measure from it.
    /// </summary>
    protected Vector3 origPosition;
    protected Quaternion origRotation;
    public Vector3 OrigPosition { get { return origPosition; } set { origPosition = value; } }
    public Quaternion OrigRotation { get { return origRotation; } set { origRotation = value; } }
    protected Vector3 targetRestPosition;
    protected Quaternion targetRestRotation;
    protected Vector3 currentPushbackVector;

    [FormerlySerializedAs("MainCollider")]
    public BoxCollider DistanceCollider;

    protected Vector3[] distanceColliderCorners;

    public Action OnLetGo;
    public Action OnLetGoComplete;
    public Action OnReset;

	// State variables for focusing and non-focusing holding.
    public HoldStateEnum HoldState { get; protected set; }
    /// <summary>
    /// State saved by Pause and restored by Resume; a second Pause before Resume stores Idle.
    /// </summary>
    protected FloatingHoldable.HoldStateEnum pausedHoldState = FloatingHoldable.HoldStateEnum.Idle;

    protected float currentOffset;
    protected bool isTweening;

    protected LTDescr punchTween;
    protected Quaternion tweenStartRotation;
    protected Quaternion tweenEndRotation;

	protected Rigidbody cachedRigidbody;

    public string HoldSound;
    public string LetGoSound;

    public bool IgnoreMotionControls = false;

    [Tooltip("Enable automatic reset of object when too far from spawn for too long")]
    public bool AutoReset = true;
    /// <summary>
    /// An object counts as strayed when it is more than 2 units from spawn or more than 0.7 units
    /// above or below it, and it resets 5 s later.
    /// </summary>
    protected float autoResetTotalDistance = 2f;
    protected float autoResetVerticalDistance = 0.7f;
    protected float autoResetDelay = 5f;

    /// <summary>
    /// Joint limits that FixedUpdate applies once the 0.3 s grace period set in OnMotionHeld has
    /// run out.
    /// </summary>
    protected float breakForce = 100f;
    protected float breakTorque = 100f;
    protected float infiniteBreakForceTimeRemaining = 0f;

    protected Coroutine autoResetCoroutine;
    
    // Called at object instantiation
    protected void Awake()
    {
        cachedRigidbody = GetComponent<Rigidbody>();
        Initialize();
    }

    private void OnDestroy()
    {
        // Cancels any move, rotation or punch-free tweens still running on the proxy so they stop
        // calling back into this object.
        LeanTween.cancel(tempTweenTransform.gameObject);
    }

    public void Initialize()
    {
        HoldState = HoldStateEnum.Idle;

        // Calling Initialize again re-captures the spawn pose and creates another proxy object.
        origPosition = transform.position;
        origRotation = transform.rotation;

        if (HoldableTarget == null && SceneManager.Instance != null)
        {
            HoldableTarget = SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform;
        }

        GameObject g = new GameObject("tempTweenHolder");
		// The proxy is hidden and not saved with the scene, so it only exists for this session.
		g.hideFlags = HideFlags.HideAndDontSave;
        tempTweenTransform = g.transform;
    }
    
    protected void FixedUpdate()
    {
        switch (HoldState)
        {
            case HoldStateEnum.Held:

                Vector3 newPosition = tempTweenTransform.position;
                float distanceFromCamera = GetDistanceFromCamera();

                // Pushback applies only when the input manager asks for it; otherwise any existing
                // pushback decays toward zero.
                if (distanceFromCamera < MinimumDistance && KTInputManager.Instance.ShouldPushFloatingHoldablesBackFromCamera())
                {
                    // With a fixed step of 0.02 s the factor is 0.4, so each step closes 40
                    // percent of the gap to the needed pushback.
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, MinimumDistance - distanceFromCamera, Time.fixedDeltaTime * 20f);
                }
                else
                {
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, 0f, Time.fixedDeltaTime * 20f);
                }

                currentPushbackVector = HoldableTarget.transform.forward * currentPushbackAmount;
                newPosition += currentPushbackVector;
                // Held rotation comes from the input controls, not from the proxy, with the punch
                // wobble layered on top.
                Quaternion newRotation = Quaternion.AngleAxis(punchAmount, punchAxis) * KTInputManager.Instance.GetControlRotation();
                
                // Writes happen only when the value changed, so an unmoving object receives no new
                // pose each step.
                if (cachedRigidbody.position != newPosition) cachedRigidbody.position = newPosition;
                if (cachedRigidbody.rotation != newRotation) cachedRigidbody.rotation = newRotation;

                break;

            case HoldStateEnum.ReturningToPosition:
                // During the return both position and rotation follow the proxy, which LetGo's two
                // tweens move and turn.
                cachedRigidbody.position = tempTweenTransform.position;
                cachedRigidbody.rotation = tempTweenTransform.rotation;
                break;
				
			case HoldStateEnum.Idle:
				HandleAutoReset();
				break;
        }

        // The countdown keeps the strong joint limits from OnMotionHeld in place; once it reaches
        // zero, each step writes the stored limits to any FixedJoint.
        if (infiniteBreakForceTimeRemaining > 0)
        {
            infiniteBreakForceTimeRemaining -= Time.fixedDeltaTime;
        }
        else
        {
            FixedJoint joint = GetComponent<FixedJoint>();

            if (joint != null)
            {
                joint.breakForce = breakForce;
                joint.breakTorque = breakTorque;
            }
        }
    }

	protected void HandleAutoReset()
	{
        // Runs only from the Idle case of FixedUpdate, and only with AutoReset on and motion
        // controls active.
        if (AutoReset && KTInputManager.Instance.IsMotionControlMode())
        {
            FixedJoint joint = GetComponent<FixedJoint>();

            if (joint != null)
            {
                // A joint means a controller is holding the object, so any pending reset is
                // cancelled.
                if (autoResetCoroutine != null)
                {
                    StopCoroutine(autoResetCoroutine);
                    autoResetCoroutine = null;
                }
            }
            else if (autoResetCoroutine == null)
            {
                Vector3 offset = transform.position - origPosition;
                float yCoord = Mathf.Abs(offset.y);
                float totalDistance = offset.magnitude;

                // Once the coroutine starts, moving back within range does not cancel it; only a
                // joint or Reset does.
                if (yCoord > autoResetVerticalDistance || totalDistance > autoResetTotalDistance)
                {
                    autoResetCoroutine = StartCoroutine(AutoResetRoutine());
                }
            }
        }
	}

	protected IEnumerator AutoResetRoutine()
	{
        yield return new WaitForSeconds(autoResetDelay);
		Reset();
	}

    public void Defocus(bool rotateBaseObject, bool rotateControls)
    {
        // Focusing on its own transform gives a zero offset, so the object's centre returns to
        // FocusDistance in front of the target.
        Focus(transform, FocusDistance, rotateBaseObject, rotateControls, FocusTime);
    }

    public void Focus(Transform t, float focusDistance, bool rotateControls)
    {
        Focus(t, focusDistance, true, rotateControls, FocusTime);
    }

    public void Focus(Transform t, float focusDistance, bool rotateBaseObject, bool rotateControls, float time)
    {
        logger.DebugFormat("Focus on {0}, distance {1}, forceRotation {2}, time {3}", t.name, focusDistance, rotateControls, time);

        Quaternion focusRotation = Quaternion.identity;

        // Front tips the object −90° about the target's right axis; Rear also spins it 180° about
        // the forward axis to show the other side; any other face keeps identity before
        // BaseRotation.
        switch (ActiveFace)
        {
            case FaceEnum.Front:
                focusRotation = Quaternion.AngleAxis(-90f, HoldableTarget.transform.right) * HoldableTarget.transform.rotation;
				break;
            case FaceEnum.Rear:
                focusRotation = Quaternion.AngleAxis(-90, HoldableTarget.transform.right) * Quaternion.AngleAxis(180f, HoldableTarget.transform.forward) * HoldableTarget.transform.rotation;
				break;
        }

		focusRotation = focusRotation * BaseRotation;

        if (rotateBaseObject)
        {
            KTInputManager.Instance.RotateBaseObject(transform.rotation, focusRotation, time);
        }

        if (rotateControls)
        {
            KTInputManager.Instance.RotateControlsToFocus(focusRotation, time);
        }

        Vector3 position = HoldableTarget.transform.position;
		// The absolute value means a negative distance still places the point in front of the
		// target.
		position = position + HoldableTarget.transform.forward * Mathf.Abs(focusDistance);

        Vector3 offset = Vector3.zero;

        // For a child transform its local position, turned by the focus rotation and scaled, is
        // subtracted so that child, not the object's centre, ends up at the focus point.
        if (t.gameObject != this.gameObject)
        {
            offset = focusRotation * t.localPosition;
            offset = new Vector3(offset.x * t.lossyScale.x, offset.y * t.lossyScale.y, offset.z * t.lossyScale.z);
        }

        // The current pushback is subtracted because FixedUpdate adds it back each step; otherwise
        // the start of the tween would be pushed twice.
        tempTweenTransform.position = transform.position - currentPushbackVector;
        LeanTween.cancel(tempTweenTransform.gameObject);
        // Only position is tweened here; while Held, rotation comes from the controls in
        // FixedUpdate.
        LeanTween.move(tempTweenTransform.gameObject, position - offset, time).setEase(LeanTweenType.easeInOutSine);
    }

    [ContextMenu("Hold")]
    public void Hold()
    {
        logger.DebugFormat("FloatingHoldable Hold: {0}", this.name);
        Focus(transform, FocusDistance, true, false, PickupTime);
        // The state is set after Focus, so FixedUpdate begins following the proxy only once its
        // tween is set up.
        HoldState = HoldStateEnum.Held;
    }
    
    protected void OnLetGoTweenComplete()
    {
        // Snaps to the exact rest pose, as the tweened pose may not land on it precisely.
        cachedRigidbody.position = targetRestPosition;
        cachedRigidbody.rotation = targetRestRotation;

        HoldState = HoldStateEnum.Idle;

        if (OnLetGoComplete != null)
        {
            OnLetGoComplete();
        }

        // Skips the sound when the name is null or empty or the object is inactive in the
        // hierarchy.
        if (LetGoSound != null && LetGoSound != string.Empty && gameObject.activeInHierarchy)
        {
            MasterAudio.PlaySound3DAtTransform(LetGoSound, transform);
        }
    }

    [ContextMenu("LetGo")]
    public void LetGo()
    {
        logger.DebugFormat("LetGo: {0}", this.name);
        HoldState = HoldStateEnum.ReturningToPosition;
        targetRestPosition = origPosition;

        // Rear rest rotation is the spawn rotation flipped 180° about the world forward axis; any
        // other face keeps the previous targetRestRotation.
        switch (ActiveFace)
        {
            case FaceEnum.Front:
                targetRestRotation = origRotation;
                break;
            case FaceEnum.Rear:
                targetRestRotation = Quaternion.AngleAxis(180f, Vector3.forward) * origRotation;
                break;
        }

        tempTweenTransform.position = transform.position;
        tempTweenTransform.rotation = transform.rotation;

        // Clears focus tweens first; the move and the rotation tween that follow both run on the
        // proxy, so one cancel on the proxy stops both.
        LeanTween.cancel(tempTweenTransform.gameObject);
        LeanTween.move(tempTweenTransform.gameObject, targetRestPosition, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnLetGoTweenComplete);

        tweenStartRotation = tempTweenTransform.rotation;
        tweenEndRotation = targetRestRotation;
        LeanTween.value(tempTweenTransform.gameObject, UpdateRotationSlerp, 0, 1, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine);

        if (OnLetGo != null)
        {
            // OnLetGo fires as the return starts, and OnLetGoComplete only when the move tween
            // ends.
            OnLetGo.Invoke();
        }
    }
    
    protected void UpdateRotationSlerp(float val)
    {
        tempTweenTransform.transform.rotation = Quaternion.Slerp(tweenStartRotation, tweenEndRotation, val);
    }

    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitude, float punchDuration, float punchOscillationPeriod)
    {
        Vector3 holdablePosition = transform.position;
        Vector3 punchVector = (pointOfContact - holdablePosition).normalized;
        // The punch turns the object about an axis perpendicular to both the hit direction and the
        // object's up, tipping it away from the contact point.
        punchAxis = Vector3.Cross(punchVector, transform.up);

        if (ActiveFace == FaceEnum.Rear)
        {
           punchAxis = punchAxis * -1;
        }

        if (punchTween != null)
        {
            punchTween.cancel();
        }

        // Any running punch is cancelled first, so only one punch drives punchAmount at a time;
        // the reference is cleared when the tween completes.
        punchTween = LeanTween.value(gameObject, OnPunchTweenUpdate, 0, punchAmplitude, punchDuration).setEase(LeanTweenType.punch).setOnComplete(delegate { punchTween = null; });
    }

    protected void OnPunchTweenUpdate(float val)
    {
        punchAmount = val;
    }

    public Selectable GetFaceSelectable(FaceEnum face)
    {
        Selectable s = null;

        // Returns the first matching face's Selectable, or null when no face matches.
        for(int i = 0; i < Faces.Length; i++)
        {
            if (Faces[i].Face == face)
            {
                s = Faces[i].Selectable;
                break;
            }
        }

        return s;
    }

    protected float GetDistanceFromCamera()
    {
        float closestPoint = float.MaxValue;

        if (DistanceCollider != null)
        {
            // Corners are built once from the first call's scale and cached, so later scale
            // changes are not picked up.
            if (distanceColliderCorners == null)
            {
                Vector3 colliderSize = DistanceCollider.size;
                colliderSize = new Vector3(colliderSize.x * DistanceCollider.transform.lossyScale.x, DistanceCollider.size.y * DistanceCollider.transform.lossyScale.y, DistanceCollider.size.z * DistanceCollider.transform.lossyScale.z);

                distanceColliderCorners = new Vector3[8];
                distanceColliderCorners[0] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(colliderSize.x / 2f, colliderSize.y / 2f, colliderSize.z / 2f);
                distanceColliderCorners[1] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(colliderSize.x / 2f, colliderSize.y / 2f, -colliderSize.z / 2f);
                distanceColliderCorners[2] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(colliderSize.x / 2f, -colliderSize.y / 2f, colliderSize.z / 2f);
                distanceColliderCorners[3] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(colliderSize.x / 2f, -colliderSize.y / 2f, -colliderSize.z / 2f);
                distanceColliderCorners[4] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-colliderSize.x / 2f, colliderSize.y / 2f, colliderSize.z / 2f);
                distanceColliderCorners[5] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-colliderSize.x / 2f, colliderSize.y / 2f, -colliderSize.z / 2f);
                distanceColliderCorners[6] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-colliderSize.x / 2f, -colliderSize.y / 2f, colliderSize.z / 2f);
                distanceColliderCorners[7] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-colliderSize.x / 2f, -colliderSize.y / 2f, -colliderSize.z / 2f);
            }

            Vector3 cameraPosition = SceneManager.Instance.PlayerController.transform.position;

            for (int i = 0; i < distanceColliderCorners.Length; i++)
            {
                // Corners are placed around the proxy, not the rigidbody, so the distance tracks
                // where the tween is taking the object.
                Vector3 colliderPosition = DistanceCollider.transform.rotation * distanceColliderCorners[i] + tempTweenTransform.position;
                // Depth is the corner's distance along the target's forward axis from the player,
                // not the straight-line distance.
                float distanceFromCamera = Vector3.Dot(HoldableTarget.transform.forward, (colliderPosition - cameraPosition));
                // Truncates toward zero at three decimals, so 0.41279 becomes 0.412.
                distanceFromCamera = ((int)(distanceFromCamera * 1000)) / 1000f;

                if (distanceFromCamera < closestPoint)
                {
                    closestPoint = distanceFromCamera;
                }
            }
        }

        // Without a DistanceCollider this returns float.MaxValue, which never falls below
        // MinimumDistance, so no pushback occurs.
        return closestPoint;
    }


    public void Pause()
    {
        this.pausedHoldState = this.HoldState;
        // Idle makes FixedUpdate stop driving the rigidbody and run the auto reset check instead.
        HoldState = HoldStateEnum.Idle;
    }

    public void Resume()
    {
        HoldState = this.pausedHoldState;
        // Moves the camera back to this object's target along with the restored state.
        SceneManager.Instance.PlayerController.MoveCameraToHoldableTarget(this.HoldableTarget);
    }

    public void EnableMotionControls()
    {
        if (!this.IgnoreMotionControls)
        {
            // With IgnoreMotionControls set, the rigidbody's physics settings are left as they
            // are.
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }

    public void DisableMotionControls()
    {
        if (!this.IgnoreMotionControls)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
        }
    }

    // Called when we're using motion controls, and our FixedJoint breaks
    private void OnJointBreak(float breakForce)
    {
        ReleaseObjectAndDestroyJoint(true);
    }

    // Shared code for informing the connected body that the fixed joint this is using broke or is being released.
    private void ReleaseObjectAndDestroyJoint(bool jointBroke)
    {
        FixedJoint joint = GetComponent<FixedJoint>();

        if (joint != null)
        {
            Rigidbody connectedBody = joint.connectedBody;

            // Only a connected body with a KTTrackedController is told to release, and jointBroke
            // is passed through to it.
            if (connectedBody.GetComponent<KTTrackedController>() != null)
            {
                connectedBody.GetComponent<KTTrackedController>().ForceReleaseObject(jointBroke);
            }
        }
    }

    // Called when we're using motion controls, and the player has picked us up. We update the break force and torque,
    // and connect a joint to the body which has picked us up.
    public void OnMotionHeld(Rigidbody body, float breakForce, float breakTorque)
    {
        FixedJoint joint = GetComponent<FixedJoint>();
        
        if (joint != null)
        {
            // An existing joint means another body already holds the object, so that holder is
            // told to release before the new joint is added.
            ReleaseObjectAndDestroyJoint(false);
        }

        joint = this.gameObject.AddComponent<FixedJoint>();

        cachedRigidbody.velocity = Vector3.zero;
        cachedRigidbody.angularVelocity = Vector3.zero;
        // Limits how fast the physics engine pushes the object out of overlaps while it is
        // attached.
        cachedRigidbody.maxDepenetrationVelocity = 1f;
        cachedRigidbody.isKinematic = false;

        this.breakForce = breakForce;
        this.breakTorque = breakTorque;
        // For 0.3 s the joint keeps the 12000/10000 limits set below, after which FixedUpdate
        // swaps in the values passed here.
        this.infiniteBreakForceTimeRemaining = 0.3f;

        joint.breakForce = 12000;
        joint.breakTorque = 10000;
        joint.connectedBody = body;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (KTInputManager.Instance.IsMotionControlMode() && LetGoSound != null && LetGoSound != string.Empty && collision.gameObject.layer == 19)
        {
            float volumePercentage = collision.relativeVelocity.magnitude;
            // Log base 5 of the impact speed, clamped: speed 1 or less is silent, about 2.24 gives
            // half volume, and 5 or more gives full volume.
            volumePercentage = Mathf.Clamp(Mathf.Log(volumePercentage, 5), 0, 1);
            MasterAudio.PlaySound3DAtTransformAndForget(LetGoSound, transform, volumePercentage);
        }
    }

    /// <summary>
    /// Puts the object back at its spawn pose right away, stops motion and tweens, and goes Idle.
    /// Any pending auto reset coroutine is stopped and forgotten here.
    /// </summary>
    public void Reset()
    {
        // Any holding controller is told that the joint broke before the object is moved.
        ReleaseObjectAndDestroyJoint(true);

        transform.position = origPosition;
        transform.rotation = origRotation;

        if (cachedRigidbody != null)
        {
            cachedRigidbody.velocity = Vector3.zero;
            cachedRigidbody.angularVelocity = Vector3.zero;
        }

        LeanTween.cancel(tempTweenTransform.gameObject);

        if (punchTween != null)
        {
            punchTween.cancel();
        }
        
        HoldState = HoldStateEnum.Idle;

        if (OnReset != null)
        {
            OnReset.Invoke();
        }

        if (autoResetCoroutine != null)
        {
            StopCoroutine(autoResetCoroutine);
        }
        autoResetCoroutine = null;
    }
}
