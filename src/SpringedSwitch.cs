/*
 * Drives a switch that rotates to a pushed pose while held and springs back to idle when released.
 * Interact and InteractEnded each start a LeanTween rotation, play a press or release sound, and
 * fire the matching optional delegate. Every new animation cancels the tweens already running on
 * the object, so only the latest pose is pursued.
 */
using UnityEngine;
using BombGame;
using DarkTonic.MasterAudio;

/** A switch that can be pushed down and springs back when released. */
public class SpringedSwitch : InteractiveObject
{
  public Vector3 RotationIdle;
  public Vector3 RotationPushed;

  public BombGame.VoidDelegate OnPush;
  public BombGame.VoidDelegate OnRelease;

  // Whether the switch is currently held down
  protected bool isBeingPushed;

  // For animations
  [HideInInspector]
  public Vector3 ButtonOffset;

  public float PushDuration = 0.75f;
  public float ReleaseDuration = 0.25f;
  public float PunchAmplitudeModifier = 1.0f;

  protected AnimationState currentAnimationState;

  public enum AnimationState
  {
    PushDown,
    Release
  }

  /// <summary>
  /// Snaps to the idle rotation at load, so the first tween always starts from a known pose.
  /// </summary>
  protected virtual void Awake()
  {
    ButtonOffset = RotationIdle;
    transform.localRotation = Quaternion.Euler(ButtonOffset);
  }

  public void SetAnimation(AnimationState newState)
  {
    currentAnimationState = newState;
    // Cancelling first stops a push tween and a release tween from driving the rotation at the
    // same time.
    LeanTween.cancel(gameObject);

    switch (currentAnimationState)
    {
        case AnimationState.PushDown:
            LeanTween.rotateLocal(gameObject, RotationPushed, PushDuration).setEase(LeanTweenType.easeOutQuint);
            break;
        case AnimationState.Release:
            LeanTween.rotateLocal(gameObject, RotationIdle, ReleaseDuration).setEase(LeanTweenType.easeOutQuint);
            break;
    }
  }

  [ContextMenu("Interact")]
  public override void Interact()
  {
    // Any coroutines running on this behaviour are stopped before a new push begins.
    StopAllCoroutines();
    
    isBeingPushed = true;
    SetAnimation(AnimationState.PushDown);

    if (OnPush != null)
      OnPush();
    
    KTInputManager.Instance.AddInteractionPunch(transform.position, PunchAmplitudeModifier, 0.75f, 0.3f);
    
    MasterAudio.PlaySound3DAndForget("press-in", transform);
  }

  public override void InteractEnded()
  {
    // The release animation and sound play only after a push through Interact, but OnRelease and
    // the base handler run on every call.
    if (isBeingPushed) {
      SetAnimation(AnimationState.Release);
      
      MasterAudio.PlaySound3DAndForget("press-release", transform);
    }

    isBeingPushed = false;

    if (OnRelease != null)
      OnRelease();

    base.InteractEnded();
  }
}
