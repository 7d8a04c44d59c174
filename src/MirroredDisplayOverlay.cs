/*
 * Runs overlays for the mirrored display: the bomb timer or a scoreboard copy, one at a time, plus
 * a timed spectator warning. Awake creates the scoreboard from its prefab, hides everything and
 * then shows the timer, so the timer is the default. EnableScoreboard and EnableTimer switch
 * between the two.
 */
using Assets.Scripts.VR;
using System.Collections;
using UnityEngine;

public class MirroredDisplayOverlay : MonoBehaviour
{
	public MirrorOverlayScoreboard ScoreboardOverlayPrefab;
	public MirrorOverlayBombTimer BombTimerOverlay;
	public PulseChildOpacity SpectatorWarning;
	protected float spectatorWarningDisplayTime = 5.0f;

	public MirrorOverlayScoreboard ScoreboardOverlay { get; protected set; }

	private void Awake()
	{
		ScoreboardOverlay = Instantiate(ScoreboardOverlayPrefab);
		ScoreboardOverlay.transform.SetParent(transform);
		SpectatorWarning.gameObject.SetActive(false);
		BombTimerOverlay.gameObject.SetActive(false);
		ScoreboardOverlay.gameObject.SetActive(false);
		EnableTimer();
	}

	public void EnableScoreboard()
	{
		BombTimerOverlay.gameObject.SetActive(false);
		ScoreboardOverlay.gameObject.SetActive(true);
	}

	public void EnableTimer()
	{
		BombTimerOverlay.gameObject.SetActive(true);
		ScoreboardOverlay.gameObject.SetActive(false);
	}

	public void ShowSpecatorWarning()
	{
		// The warning appears only when the VR device reports a mirror display.
		if (AbstractVRDevice.Instance.IsMirrorDisplay())
		{
			StartCoroutine(ShowSpectatorWarningRoutine());
		}
	}

	/// <summary>
	/// Fades in and holds for five seconds, then fades out. It waits the animation length before
	/// deactivating so the fade-out can finish.
	/// </summary>
	protected IEnumerator ShowSpectatorWarningRoutine()
	{
		SpectatorWarning.gameObject.SetActive(true);
		SpectatorWarning.Opacity = 0f;
		SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeIn);
		yield return new WaitForSeconds(spectatorWarningDisplayTime);
		SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeOutAndStop);
		yield return new WaitForSeconds(SpectatorWarning.AnimationTime);
		SpectatorWarning.gameObject.SetActive(false);
	}
}
