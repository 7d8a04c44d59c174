/*
 * Shows a VR controller's tip either as a highlighted sphere or as a laser pointer, and animates
 * the sphere according to the interaction state. State changes take effect only in sphere mode; in
 * laser mode they are ignored and the stored state is left unchanged.
 */
using UnityEngine;
using Assets.Scripts;

public class TrackedControllerTip : MonoBehaviour
{
	public enum TipModeEnum
	{
		Sphere,
		Laser
	}

	public enum TipStateEnum
	{
		Idle,
		Holdable,
		Selectable,
		Interactive,
		Hidden
	}

	public string DebugMessage;

	public MeshRenderer TipRenderer;
	public SteamVR_LaserPointer LaserPointer;
	public KTTrackedController TrackedController;
	public Animator Animator;

	public TipModeEnum TipMode { get; protected set; }

	protected TipStateEnum currentTipState;
	protected Highlightable tipHighlight;

	private void Awake()
	{
		tipHighlight = TipRenderer.GetComponent<Highlightable>();

		// The mode is set first because ChangeTipState returns early unless the tip is in sphere
		// mode.
		SetTipMode(TipModeEnum.Sphere);
		ChangeTipState(TipStateEnum.Hidden);
	}

	public void SetTipMode(TipModeEnum mode)
	{
		TipMode = mode;

		switch (mode)
		{
			case TipModeEnum.Laser:
				{
					LaserPointer.gameObject.SetActive(true);
					TipRenderer.enabled = false;
					break;
				}
			default:
				{
					LaserPointer.gameObject.SetActive(false);
					TipRenderer.enabled = true;
					break;
				}
		}
	}

	public void ChangeTipState(TipStateEnum tipState)
	{
		if (TipMode != TipModeEnum.Sphere)
			return;

		currentTipState = tipState;

		switch (currentTipState)
		{
			case TipStateEnum.Idle:
				{
					TipRenderer.enabled = true;
					// Each state restarts its clip from time 0 on layer 0, so repeated changes
					// replay the animation.
					Animator.Play("Idle", 0, 0f);
					tipHighlight.Off();

					break;
				}
			case TipStateEnum.Selectable:
				{
					TipRenderer.enabled = true;
					Animator.Play("SelectionHighlight", 0, 0f);
					tipHighlight.On(Highlightable.HighlightTypeEnum.Selection);

					break;
				}
			case TipStateEnum.Interactive:
				{
					TipRenderer.enabled = true;
					Animator.Play("InteractionHighlight", 0, 0f);
					tipHighlight.On(Highlightable.HighlightTypeEnum.Interaction);

					break;
				}
			// Holdable reuses the selection animation but leaves the highlight off.
			case TipStateEnum.Holdable:
				{
					TipRenderer.enabled = true;
					Animator.Play("SelectionHighlight", 0, 0f);
					tipHighlight.Off();

					break;
				}
			case TipStateEnum.Hidden:
				{
					// Hidden only turns off the renderer and resets the animator to idle, so the
					// next visible state starts cleanly.
					TipRenderer.enabled = false;
					Animator.Play("Idle", 0, 0f);
					tipHighlight.Off();

					break;
				}
		}
	}
}
