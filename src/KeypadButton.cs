/*
 * Drives one pressable button. It animates a vertical offset with LeanTween, shows one of three
 * LED objects, and forwards presses and releases to an IButtonParent by index. Interact asks the
 * parent through ButtonDown: a true answer latches the button down with the correct LED, and a
 * false one starts a timed wrong-LED flash. Tweens write only ButtonOffset, and Update copies that
 * offset onto local Y relative to baseLocalPosition in every state except Idle. Awake must run
 * before any animation, because it records the rest position and measures buttonHeight, which
 * scales every travel distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

public class KeypadButton : InteractiveObject
{
    public enum AnimationState
    {
        Idle = 0,
        PushDown,
        Release,
        Emerge,
        Sink
    }

    public enum LEDState
    {
        Off = 0,
        Correct,
        Wrong
    }

    public TextMeshPro Text;
    public GameObject SymbolImage;
    /// <summary>
    /// The owning module. When this is null, the button still animates but reports nothing, and if
    /// it is active it takes the wrong-LED path.
    /// </summary>
    public IButtonParent ParentComponent;
    public int ButtonIndex;
    public MeshRenderer ButtonVisual;
    /// <summary>
    /// Any non-zero value skips mesh measurement in Awake.
    /// </summary>
    public float ButtonHeightOverride;
    public GameObject LED_Off;
    public GameObject LED_Correct;
    public GameObject LED_Wrong;
    /// <summary>
    /// Set after the parent accepts a press. While it is set, Interact does nothing and
    /// InteractEnded skips the release, until Reset or the owner clears it.
    /// </summary>
    public bool IsStayingDown;
    public PushEvent OnPush;

    protected bool isBeingPushed;

	/// <summary>
	/// Vertical displacement from baseLocalPosition; negative values lower the button into its
	/// housing.
	/// </summary>
	[HideInInspector]
    public float ButtonOffset;
	protected int buttonOffsetTweenID;

    protected Vector3 baseLocalPosition;
	protected AnimationState currentAnimationState;
    protected float buttonHeight;

    public float PunchAmplitudeModifier = 1.0f;

	/// <summary>
	/// Seconds the wrong LED stays lit before FlashWrongRoutine turns it off.
	/// </summary>
	protected static float WRONG_FLASH_TIME = 1f;

	public virtual void Awake()
	{
		IsStayingDown = false;
		SetLEDState(LEDState.Off);

		baseLocalPosition = transform.localPosition;

		// Height is taken from the first source available: the override, this object's mesh, the
		// mesh of ButtonVisual or of the first child MeshRenderer, then a fallback of 0.03. Mesh
		// bounds are in mesh space, so the transform's scale is not included.
		if (ButtonHeightOverride != 0)
		{
			buttonHeight = ButtonHeightOverride;
		}
		else
		{
			// Attempt to auto-detect the button's height

			if (GetComponent<MeshFilter>() != null &&
				GetComponent<MeshFilter>().sharedMesh != null)
			{
				buttonHeight = GetComponent<MeshFilter>().sharedMesh.bounds.size.y;
			}
			else
			{
				MeshRenderer buttonMeshRenderer = null;

				if (ButtonVisual != null)
				{
					buttonMeshRenderer = ButtonVisual;
				}
				else
				{
					buttonMeshRenderer = GetComponentInChildren<MeshRenderer>();
				}

				if (buttonMeshRenderer != null &&
					buttonMeshRenderer.GetComponent<MeshFilter>() != null &&
					buttonMeshRenderer.GetComponent<MeshFilter>().sharedMesh != null)
				{
					buttonHeight = buttonMeshRenderer.GetComponent<MeshFilter>().sharedMesh.bounds.size.y;
				}
				else
				{
					buttonHeight = 0.03f;
				}
			}
		}

		// If Sink was already chosen, the button starts fully lowered at 110% of its height; for
		// example, a height of 0.03 gives an offset of -0.033.
		if (currentAnimationState == AnimationState.Sink)
		{
			ButtonOffset = -buttonHeight * 1.1f;
		}
	}

    /// <summary>
    /// Call this after moving the button, so that Update offsets from the new rest position instead
    /// of pulling Y back toward the old one.
    /// </summary>
    public void ResetBaseLocalPosition()
    {
        baseLocalPosition = transform.localPosition;
    }

	/// <summary>
	/// Idle leaves the position alone. Every other state keeps overwriting Y each frame, even after
	/// its tween has finished.
	/// </summary>
	public virtual void Update()
	{
		switch (currentAnimationState)
		{
			case AnimationState.PushDown:
			case AnimationState.Release:
			case AnimationState.Emerge:
			case AnimationState.Sink:
				transform.localPosition = new Vector3(transform.localPosition.x, baseLocalPosition.y + ButtonOffset, transform.localPosition.z);
				break;
			case AnimationState.Idle:
				break;
		}
	}

	/// <summary>
	/// Changes the state without tweening or touching ButtonOffset; Update still applies the
	/// current offset in any state other than Idle.
	/// </summary>
	public void SetAnimationNoTween(AnimationState newState)
	{
		currentAnimationState = newState;
	}

	/// <summary>
	/// Cancels any running tween on this object first, so two tweens never write ButtonOffset at
	/// once. PushDown eases from the current offset to half the height down in 0.25 s, and Release
	/// returns to 0 in 0.25 s. Sink drops from 0 to -1.1 × height in 0.75 s with a bounce, and
	/// Emerge jumps to -1.1 × height then bounces back to 0. Idle only cancels.
	/// </summary>
	public void SetAnimation(AnimationState newState)
	{
        currentAnimationState = newState;

		LeanTween.cancel(gameObject);

		switch (currentAnimationState)
		{
			case AnimationState.PushDown:
				float pushDownButtonOffset = -buttonHeight * 0.5f;
				LeanTween.value(gameObject, new System.Action<float>(UpdateButtonOffsetTween),
					ButtonOffset, pushDownButtonOffset, 0.25f)
						.setEase(LeanTweenType.easeOutQuint);
				break;
			case AnimationState.Sink:
				ButtonOffset = -buttonHeight * 1.1f;
				LeanTween.value(gameObject, new System.Action<float>(UpdateButtonOffsetTween),
					0.0f, ButtonOffset, 0.75f)
						.setEase(LeanTweenType.easeOutBounce);
				break;
			case AnimationState.Release:
				LeanTween.value(gameObject, new System.Action<float>(UpdateButtonOffsetTween),
					ButtonOffset, 0.0f, 0.25f)
						.setEase(LeanTweenType.easeOutQuint);
				break;
			case AnimationState.Emerge:
				ButtonOffset = -buttonHeight * 1.1f;
				transform.localPosition = new Vector3(transform.localPosition.x, ButtonOffset, transform.localPosition.z);
				LeanTween.value(gameObject, new System.Action<float>(UpdateButtonOffsetTween),
					ButtonOffset, 0.0f, 0.75f)
						.setEase(LeanTweenType.easeOutBounce);
				break;
		}
	}

	protected void UpdateButtonOffsetTween(float val)
	{
		ButtonOffset = val;
	}

    public void SetText(string buttonText)
    {
        Text.text = buttonText;
    }

    public string GetText()
    {
        return Text.text;
    }

    /// <summary>
    /// Exactly one of the three assigned LED objects ends up active. Unassigned ones are skipped,
    /// so buttons without some LEDs can use the same code.
    /// </summary>
    public void SetLEDState (LEDState state)
    {
        switch (state)
        {
            case LEDState.Off:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(true);
                }
                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(false);
                }
                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(false);
                }
                break;
            case LEDState.Correct:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(false);
                }
                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(true);
                }
                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(false);
                }
                break;
            case LEDState.Wrong:
                if (LED_Off != null)
                {
                    LED_Off.SetActive(false);
                }
                if (LED_Correct != null)
                {
                    LED_Correct.SetActive(false);
                }
                if (LED_Wrong != null)
                {
                    LED_Wrong.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Hook for subclasses, called at the start of every accepted press; it does nothing here.
    /// </summary>
    public virtual void ShowPressed()
    {
    }

	/// <summary>
	/// Ignored entirely while the parent is locked or the button is latched. Coroutines are stopped
	/// first, so a pending FlashWrongRoutine cannot turn the LED off after a new result. The push
	/// tween starts before the parent is asked, so the press animates whatever the parent decides.
	/// </summary>
	[ContextMenu("Interact")]
	public override void Interact()
	{
		if (ParentComponent != null)
		{
			if (ParentComponent.IsLocked())
			{
				return;
			}
		}

		if(!IsStayingDown)
		{
			base.StopAllCoroutines();
            ShowPressed();

			isBeingPushed = true;

			SetAnimation(AnimationState.PushDown);

            if (ParentComponent != null && ParentComponent.ButtonDown(ButtonIndex))
			{
				IsStayingDown = true;
				SetLEDState(LEDState.Correct);
			}
			else if (gameObject.activeInHierarchy)
			{
				StartCoroutine(FlashWrongRoutine());
			}

			if (OnPush != null)
			{
				OnPush();
			}
            // The punch and the press sound play for every accepted press, right or wrong.
            KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);
			MasterAudio.PlaySound3DAndForget("press-in", transform);
		}
	}

	protected IEnumerator FlashWrongRoutine () {
		SetLEDState(LEDState.Wrong);
		yield return new WaitForSeconds(WRONG_FLASH_TIME);
		SetLEDState(LEDState.Off);
	}

	/// <summary>
	/// The release only runs for a press this button started and did not latch. isBeingPushed is
	/// cleared either way, so a second end event does nothing.
	/// </summary>
	public override void InteractEnded()
	{
		if( ParentComponent != null && ParentComponent.IsLocked() )
		{
			return;
		}

		if(isBeingPushed && !IsStayingDown)
		{
			SetAnimation(AnimationState.Release);
			if( ParentComponent != null )
			{
				ParentComponent.ButtonUp(ButtonIndex);
			}
			MasterAudio.PlaySound3DAndForget("press-release", transform);
		}
		isBeingPushed = false;

		base.InteractEnded();
	}

    /// <summary>
    /// Clears the LED and the latch. A button caught mid-push springs back; any other state drops
    /// to Idle, which cancels tweens and leaves the button wherever it currently sits.
    /// </summary>
    public void Reset()
	{
		SetLEDState(LEDState.Off);
		if(currentAnimationState == AnimationState.PushDown)
		{
			SetAnimation(AnimationState.Release);
		}
		else
		{
			SetAnimation(AnimationState.Idle);
		}
		isBeingPushed = false;
		IsStayingDown = false;
	}
}
