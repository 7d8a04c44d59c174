/*
 * Base for every room. It holds spawn points and scene references, builds pacing actions from
 * Start, combines static batches on request, adds motion-control colliders at setup, lets Escape
 * open or dismiss the dossier menu, and resets holdables. Subclasses override the empty hooks for
 * lights, round end and pacing.
 */
using System.Collections.Generic;

using UnityEngine;

public class Room : MonoBehaviour
{
	public HoldableSpawnPoint BombSpawnPosition;
	public Transform PlayerSpawnPosition;
	public GameObject[] StaticBatchRootObjects;
	public ShadowInfo ShadowInfo;
	public GameObject CameraAnimator;
	[Tooltip("A tree of static colliders that are only instatiated when motion controls are active.")]
	public GameObject MotionControlStaticCollidersPrefab;

	public MainMenu MainMenu { get; protected set; }

	public List<Assets.Scripts.Pacing.PacingAction> PacingActions = new List<Assets.Scripts.Pacing.PacingAction>();

	protected virtual void Start() {
		// Runs in Start, after every Awake, so subclasses can prepare state in Awake or before
		// calling base.Start.
		PopulatePacingActions();
	}

	public virtual void CombineStaticBatches()
	{
		if (StaticBatchRootObjects != null) {
			foreach (GameObject rootObject in StaticBatchRootObjects) {
				StaticCombiner.CombineStatic(rootObject);
			}
		}
	}

	protected virtual void PopulatePacingActions()
	{
	}

	public virtual void SetInitialState()
	{
		if (KTInputManager.Instance.IsMotionControlMode()) {
			SetupMotionControlState();
		}
	}

	public virtual void SetupMotionControlState()
	{
		if (MotionControlStaticCollidersPrefab == null) {
			return;
		}

		// Created at the world origin and then parented to the room, which keeps its world
		// position, so the prefab's collider positions act as world coordinates.
		GameObject motionControlStaticColliders = Instantiate(MotionControlStaticCollidersPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		motionControlStaticColliders.transform.parent = transform;
		motionControlStaticColliders.name = "MotionControlColliders";
	}

	public virtual void ActivateCeilingLights()
	{
		// do nothing.
	}

	public virtual void OnRoundEnd()
	{
		// do nothing
	}

	protected virtual void Update() {
		// Escape acts only while a menu exists, menu activation is allowed and a root selectable
		// is set. If the dossier is not being held it is selected and interacted with; otherwise
		// the current hold is cancelled.
		if (MainMenu != null && KTInputManager.Instance.AllowEscapeToActivateMenu() && KTInputManager.Instance.RootSelectable != null && Input.GetKeyDown(KeyCode.Escape)) {
			if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() != MainMenu.FloatingHoldable) {
				KTInputManager.Instance.SelectableManager.Select(MainMenu.Selectable, false);
				KTInputManager.Instance.SelectableManager.HandleInteract();
			} else {
				KTInputManager.Instance.HandleCancel();
			}
		}
	}

	public virtual void ResetRoom()
	{
		// Resets every FloatingHoldable in the scene, not only those under this room.
		FloatingHoldable[] holdables = FindObjectsOfType<FloatingHoldable>();

		foreach (FloatingHoldable holdable in holdables) {
			holdable.Reset();
		}
	}

	protected void ResetObject(GameObject go, GameObject spawn)
	{
		go.transform.position = spawn.transform.position;
		go.transform.rotation = spawn.transform.rotation;

		if (go.GetComponent<Rigidbody>() != null) {
			go.GetComponent<Rigidbody>().velocity = Vector3.zero;
			go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	protected virtual void UpdateQualityLevel()
	{
		QualitySettings.SetQualityLevel(Assets.Scripts.Platform.AbstractPlatformUtil.Instance.OriginalQualityLevel);
	}
}
