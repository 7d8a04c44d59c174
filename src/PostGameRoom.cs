/*
 * Post-round room that shows the bomb binder with the round's result. Awake spawns the binder and
 * sets its holdable timings. ShowResult resets the lighting, chooses the result page, opens the
 * cover after a delay and puts the binder in the player's hands. Dismissing moves the binder's
 * return point to a drop position, lets go, and closes the cover after a second delay.
 */
using UnityEngine;

using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;

public class PostGameRoom : Room {
	public BombBinder BombBinderPrefab;
	public Transform BombBinderSpawnPosition;
	public Transform BombBinderDropPosition;
	public float BombBinderPickupDuration = 1.0f;
	public float BombBinderDropDuration = 0.5f;
	public float BombBinderOpenDelay;
	public float BombBinderCloseDelay;

	public GameObject FloorLight;

	[HideInInspector]
	public BombBinder BombBinder;

	protected Coroutine bombBinderOpeningRoutine;

	protected void Awake()
	{
		BombBinder = Instantiate(BombBinderPrefab, BombBinderSpawnPosition.position, BombBinderSpawnPosition.rotation) as BombBinder;
		BombBinder.transform.parent = transform;

		FloatingHoldable holdable = BombBinder.GetComponent<FloatingHoldable>();
		holdable.IgnoreMotionControls = true;
		// Return and pickup durations come from this room's inspector values, so the binder's
		// slide speeds are set here and not on the prefab.
		holdable.ReturnToPositionTime = BombBinderDropDuration;
		holdable.PickupTime = BombBinderPickupDuration;

		FloorLight.SetActive(true);
	}

	public void ShowResult(ResultPage.OnDismissEvent onDismiss)
	{
		LightmapRoom lr = GetComponent<LightmapRoom>();
		lr.SetConfig(lr.DefaultLightingConfig);

		FloatingHoldable binderHoldable = BombBinder.GetComponent<FloatingHoldable>();
		// Room-side cleanup runs first, then the call is forwarded to the caller's onDismiss,
		// which may be null.
		ResultPage.OnDismissEvent onDismissWrapper = ((action) =>
		{
			// Changing the original pose means letting go sends the binder to the drop position,
			// not back to where it spawned.
			binderHoldable.OrigPosition = BombBinderDropPosition.position;
			binderHoldable.OrigRotation = BombBinderDropPosition.rotation;

			//move to origin, stop moving
			KTInputManager.Instance.LetGo();

			if (KTInputManager.Instance.IsMotionControlMode()) {
				BombBinder.GetComponent<Rigidbody>().isKinematic = true;
			}

			//wait for it to slide off screen, then close the cover
			StartCoroutine(Util.PerformDelegateAfterDelayRoutine(BombBinderCloseDelay,
				() =>
				{
					// If the cover has not opened yet, the pending open is cancelled so it cannot
					// reopen the binder after it closes.
					if (bombBinderOpeningRoutine != null) {
						StopCoroutine(bombBinderOpeningRoutine);
						bombBinderOpeningRoutine = null;
					}

					BombBinder.CloseCover();
				}
			));

			if (onDismiss != null) {
				onDismiss(action);
			}
		});

		GameRecord bombResult = RecordManager.Instance.GetCurrentRecord();
		// A tournament takes precedence. Otherwise, records with FreeplaySettings get freeplay
		// pages. In both remaining branches, any result other than Defused shows the exploded
		// page.
		if (TournamentManager.Instance.IsRunningTournament()) {
			BombBinder.ShowResultTournamentPage(onDismissWrapper);
		} else if (bombResult.FreeplaySettings != null) {
			if (bombResult.Result == GameResultEnum.Defused) {
				BombBinder.ShowResultFreeplayDefused(onDismissWrapper);
			} else {
				BombBinder.ShowResultFreeplayExploded(onDismissWrapper);
			}
		} else {
			if (bombResult.Result == GameResultEnum.Defused) {
				BombBinder.ShowResultDefused(onDismissWrapper);
			} else {
				BombBinder.ShowResultExploded(onDismissWrapper);
			}
		}

		//wait for it to slide onto the screen, then open the cover
		bombBinderOpeningRoutine = StartCoroutine(Util.PerformDelegateAfterDelayRoutine(BombBinderOpenDelay,
			() =>
			{
				BombBinder.OpenCover();
				// Clearing the handle marks the open as done, so the later close step does not
				// stop a coroutine that has already finished.
				bombBinderOpeningRoutine = null;
			}
		));

		if (KTInputManager.Instance.IsMotionControlMode()) {
			// force grab the binder
			KTInputManager.Instance.MotionControls.ForceGrab(binderHoldable.gameObject, false);
		} else {
			KTInputManager.Instance.SelectableManager.Hold(binderHoldable);
		}
	}
}
