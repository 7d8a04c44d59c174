/*
 * Gives a keypad button a glow-flash press effect. A press is ignored while the parent is locked
 * or while the button is already held down. When the parent's ButtonDown accepts the press, the
 * button stays down with a correct LED; otherwise a wrong-flash coroutine runs. On release, the
 * button animates back up and reports ButtonUp only if it was pushed and did not stay down.
 */
using UnityEngine;

public class SimonButton : KeypadButton
{
    protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(SimonButton));

    public float CurrentGlow;
    public bool Active;
    public GameObject ButtonGO;

    protected Animator animator;

    public override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
    }

    public void Glow()
    {
        animator.SetTrigger("Flash");
    }

    public override void ShowPressed()
    {
        Glow();
    }

    [ContextMenu("Interact")]
    public override void Interact()
    {
        if (ParentComponent != null && ParentComponent.IsLocked())
            return;

        // This could get messed up during certain edge cases if the user pushes the button while the lockout is going
        if (IsStayingDown)
            return;

        // Cancels any wrong-flash routine still running from an earlier press before a new one can
        // start.
        StopAllCoroutines();

        ShowPressed();
        isBeingPushed = true;
        SetAnimation(AnimationState.PushDown);

        if (ParentComponent != null && ParentComponent.ButtonDown(ButtonIndex))
        {
            IsStayingDown = true;
            SetLEDState(LEDState.Correct);
        }
        else
        {
            // StartCoroutine cannot run on an inactive GameObject, so the wrong-flash routine is
            // skipped in that case.
            if (gameObject.activeInHierarchy)
                StartCoroutine(FlashWrongRoutine());
        }

        if (OnPush != null)
            OnPush();

        KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);
    }


    public override void InteractEnded()
    {
        if (ParentComponent != null && ParentComponent.IsLocked())
            return;

        // A button that stays down after a correct press is neither animated up nor reported to
        // the parent.
        if (isBeingPushed && !IsStayingDown)
        {
            SetAnimation(AnimationState.Release);

            if (ParentComponent != null)
                ParentComponent.ButtonUp(ButtonIndex);
        }
        isBeingPushed = false;


        base.InteractEnded();
    }

}
