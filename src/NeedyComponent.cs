/*
 * Runs the shared life cycle of needy modules: a countdown timer that, once started, runs until it
 * expires or is solved, cools down for a random delay and restarts. Activation happens once,
 * either when the bomb timer passes SecondsBeforeForcedActivation or after the player strikes or
 * passes other modules; later cycles come only from WaitAndResetRoutine. Subclasses override
 * ResetAndStart, OnTimerExpired, OnSolved and TurnOff and call the base versions to keep state and
 * animator in step. A bomb solve or detonation ends everything through TurnOff.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Collections;
using Trackables;
using Assets.Scripts.Records;
using Events;

public class NeedyComponent : BombComponent
{
  protected enum NeedyStateEnum
  {
    InitialSetup,
    AwaitingActivation,
    Running,
    Cooldown,
    Terminated,
    BombComplete,
  }

  protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NeedyComponent));
  #region Inspector
  public float CountdownTime = 40.0f;
  public float ResetDelayMin = 10.0f;
  public float ResetDelayMax = 40.0f;
  /// <summary>
  /// Subclasses clear this to end in Terminated after one cycle instead of resetting.
  /// </summary>
  protected bool shouldReset = true;

  public int SecondsBeforeForcedActivation = 90;
  #endregion

  protected float PanicFlashMaxSpeed = 3.0f;
  /// <summary>
  /// Chance that the first strike or pass elsewhere activates this module; a second event always
  /// does.
  /// </summary>
  protected float activationChanceAfterFirstChange = 0.85f;

  protected NeedyTimer timer;
  protected NeedyStateEnum state;
  protected bool hasStarted;
  protected bool changedBombResponseInProgress;
  protected Animator animator;
  SoundGroupVariation warningSound;
  protected int playerChangedBombEventCount;

  protected override void Awake()
  {
    base.Awake();
    animator = GetComponent<Animator>();
    ChangeState(NeedyStateEnum.InitialSetup);
    IsSolvable = false;

    // The timer is created here and parented with an identity local transform so it sits on the
    // module; its total and remaining time both start at CountdownTime.
    timer = Instantiate(Prefabs.Instance.NeedyTimerPrefab, Vector3.zero, transform.rotation) as NeedyTimer;
    timer.transform.parent = transform;
    timer.transform.localPosition = Vector3.zero;
    timer.transform.localRotation = Quaternion.identity;
    timer.transform.localScale = Vector3.one;

    timer.ParentComponent = this;
    timer.TotalTime = CountdownTime;
    timer.TimeRemaining = CountdownTime;

    timer.OnTimerExpire += OnTimerExpired;
    timer.OnTimerWarn += OnTimerWarn;
  }

  protected override void Start()
  {
    base.Start();

    timer.Display.On = false;
    ChangeState(NeedyStateEnum.AwaitingActivation);

    if (SceneManager.Instance != null)
    {
      // Bomb timer ticks drive forced activation; without a SceneManager nothing forces it.
      SceneManager.Instance.GameplayState.Bomb.GetTimer().TimerTick += OnBombTimerTick;
    }
  }

  protected virtual void ChangeState(NeedyStateEnum newState)
  {
    state = newState;
    switch (state)
    {
      case NeedyStateEnum.Running:
        if (animator != null)
        {
          animator.SetBool("isActive", true);
        }
        break;
      case NeedyStateEnum.InitialSetup:
      case NeedyStateEnum.AwaitingActivation:
      case NeedyStateEnum.Cooldown:
      case NeedyStateEnum.Terminated:
      case NeedyStateEnum.BombComplete:
        if (animator != null)
        {
          animator.speed = 1.0f;
          animator.SetBool("isActive", false);
        }
        break;
    }
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    // These are static events, so each subscription is paired with OnDisable to stop a disabled
    // module from reacting.
    BombComponentEvents.OnComponentStrike += ComponentStrikeEvent;
    BombComponentEvents.OnComponentPass += ComponentPassEvent;
    BombEvents.OnBombSolved += BombSolved;
    BombEvents.OnBombDetonated += BombDetonated;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    BombComponentEvents.OnComponentStrike -= ComponentStrikeEvent;
    BombComponentEvents.OnComponentPass -= ComponentPassEvent;
    BombEvents.OnBombSolved -= BombSolved;
    BombEvents.OnBombDetonated -= BombDetonated;
  }

  protected virtual void Update()
  {
    switch (state)
    {
      case NeedyStateEnum.Running:
        {
          if (animator != null)
          {
            // Speeds the flashing as time runs out: full time gives 1, half gives 1 + 0.5 × 3 =
            // 2.5, and zero gives 4.
            float speed = 1 + (1 - (timer.TimeRemaining / timer.TotalTime)) * PanicFlashMaxSpeed;
            animator.speed = speed > 0.0f ? speed : 0.0f;
          }
        }
        break;
    }
  }

  protected virtual void ResetAndStart()
  {
    // Once the bomb is solved, no new cycle starts.
    if (!SceneManager.Instance.GameplayState.Bomb.IsSolved())
    {
      timer.Reset();
      timer.StartTimer();
      MasterAudio.PlaySound3DFollowTransformAndForget("needy_activated", transform, 1f, null, 0f, null);
      ChangeState(NeedyStateEnum.Running);
    }
  }

  protected virtual void OnSolved()
  {
    if (state == NeedyStateEnum.Running)
    {
      timer.StopTimer();
      StopWarningSound();
      // Starting a coroutine needs an active object, so an inactive one terminates instead.
      if (shouldReset && gameObject.activeInHierarchy)
      {
        StartCoroutine(WaitAndResetRoutine());
      }
      else
      {
        ChangeState(NeedyStateEnum.Terminated);
      }
    }
  }

  protected virtual void OnTimerExpired()
  {
    StopWarningSound();
    if (shouldReset && !Bomb.HasDetonated)
    {
      StartCoroutine(WaitAndResetRoutine());
    }
    else
    {
      ChangeState(NeedyStateEnum.Terminated);
    }
  }

  protected virtual void OnTimerWarn()
  {
    StopWarningSound();
    PlaySoundResult soundResult = MasterAudio.PlaySound3DAtTransform("needy_warning", transform, 1f, null, 0f, null, false, false);
    if (soundResult != null)
    {
      warningSound = soundResult.ActingVariation;
    }
    else
    {
      logger.Error("Tried to play sound effect \"needy_warning\", but PlaySound3DAtTransform returned null!");
    }
  }

  protected void OnBombTimerTick(int elapsed, int remaining)
  {
    if (hasStarted == false && elapsed >= SecondsBeforeForcedActivation)
    {
      logger.DebugFormat("Elapsed time >= secondsBeforeActivation ({0} >= {1}). Activating!", elapsed, SecondsBeforeForcedActivation);
      StartRunning();
    }
  }

  protected IEnumerator WaitAndResetRoutine()
  {
    ChangeState(NeedyStateEnum.Cooldown);
    // Float Random.Range, so the wait lands anywhere between the two bounds.
    yield return new WaitForSeconds(Random.Range(ResetDelayMin, ResetDelayMax));
    ResetAndStart();
  }


  protected IEnumerator PlayerChangedBomb(float secondsDelay)
  {
    logger.Debug("PlayerChangedBomb");
    // Ignored while a response is pending or once activation has begun, so a burst of events
    // counts once.
    if (!changedBombResponseInProgress && state == NeedyStateEnum.AwaitingActivation)
    {
      changedBombResponseInProgress = true;
      yield return new WaitForSeconds(secondsDelay);
      // The count rises only after the delay; if activation started meanwhile, StartRunning does
      // nothing.
      playerChangedBombEventCount++;
      if (playerChangedBombEventCount <= 1)
      {
        float rand = Random.value;
        if (rand <= activationChanceAfterFirstChange)
        {
          logger.DebugFormat("Random.value {0} <= {1}. Activating!", rand, activationChanceAfterFirstChange);
          StartRunning();
        }
        else
        {
          logger.DebugFormat("Random.value {0} > {1}. Not activating.", rand, activationChanceAfterFirstChange);
        }
      }
      else
      {
        logger.DebugFormat("Second PlayerChangedBomb event. Activating!");
        StartRunning();
      }
      changedBombResponseInProgress = false;
    }
  }

  void StartRunning()
  {
    // hasStarted makes activation happen once; repeat cycles go through WaitAndResetRoutine, not
    // here.
    if (!hasStarted)
    {
      hasStarted = true;
      ResetAndStart();
    }
  }

  protected void ComponentStrikeEvent(BombComponent component, bool finalStrike)
  {
    // Only other modules' events count, and not those flagged as final.
    if (component != this && !finalStrike && state == NeedyStateEnum.AwaitingActivation)
    {
      StartCoroutine(PlayerChangedBomb(.75f));
    }
  }

  protected void ComponentPassEvent(BombComponent component, bool finalPass)
  {
    if (component != this && !finalPass && state == NeedyStateEnum.AwaitingActivation)
    {
      StartCoroutine(PlayerChangedBomb(.25f));
    }
  }

  protected void BombSolved()
  {
    TurnOff(true);
  }

  protected void BombDetonated()
  {
    TurnOff(false);
  }

  public virtual void TurnOff(bool solved)
  {
    // Also cancels a pending reset started during cooldown.
    StopAllCoroutines();
    timer.StopTimer();
    StopWarningSound();
    ChangeState(NeedyStateEnum.BombComplete);
  }

  private void StopWarningSound()
  {
      // Unity objects test false once destroyed, so a destroyed variation is skipped.
      if (warningSound)
      {
        warningSound.Stop(false);
        warningSound = null;
      }
  }
}
