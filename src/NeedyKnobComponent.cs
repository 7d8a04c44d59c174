/*
 * Needy knob module: each cycle picks a random backing rotation and LED pattern, and when the
 * timer expires the knob's rotation is checked against the rule set's solution for this module.
 * LEDConfiguration holds the current pattern, null when idle, and MatchLEDsToConfig mirrors it
 * onto the LEDs in normal or panic style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using log4net;

using Trackables;
using Assets.Scripts.Rules;

public class NeedyKnobComponent : NeedyComponent
{
  protected enum LEDState
  {
    Normal, Panic, Strike
  }
  protected static ILog Logger = LogManager.GetLogger(typeof(NeedyKnobComponent));

  #region Inspector
  public Rotater            RotationBacking;
  public PointingKnob       PointingKnob;
  public NeedyKnobLED[]     LEDs;
  public int                PanicSecondsRemaining = 5;
  #endregion

  #region properies
  public bool[] LEDConfiguration { get; protected set; }
  #endregion

  #region Unity lifecycle
  protected override void Awake()
  {
    base.Awake();
    ComponentType = ComponentTypeEnum.NeedyKnob;
  }

  protected override void Start()
  {
    // Cleared before base.Start so no stale pattern exists before the first cycle.
    LEDConfiguration = null;

    base.Start();
  }

  protected override void Update()
  {
    base.Update();
    // Equality means panic starts when the display shows exactly PanicSecondsRemaining, for
    // example 5.
    if (timer.Display.DisplayValue == PanicSecondsRemaining)
    {
      MatchLEDsToConfig(LEDState.Panic);
    }
  }
  #endregion

  #region Private Impl
  protected override void OnTimerExpired()
  {
    if (PointingKnob.CurrentRotation == RuleManager.Instance.NeedyKnobRuleSet.GetSolution(this))
    {
      // Clearing the pattern before updating turns every LED off between cycles.
      LEDConfiguration = null;
      HandlePass();
      MatchLEDsToConfig(LEDState.Normal);
    }
    else
    {
      LEDConfiguration = null;
      HandleStrike(InteractionTypeEnum.Needy);
      MatchLEDsToConfig(LEDState.Normal);
    }
    base.OnTimerExpired();
  }

  public override void TurnOff(bool solved)
  {
    base.TurnOff(solved);

    StopAllCoroutines();
    LEDConfiguration = null;
    MatchLEDsToConfig(LEDState.Normal);
  }

  [ContextMenu("Start")]
  protected override void ResetAndStart()
  {
    base.ResetAndStart();

    // Base also skips restarting a solved bomb; the check is repeated here so no pattern is drawn
    // then.
    if (!SceneManager.Instance.GameplayState.Bomb.IsSolved())
    {
      Randomize();
    }
  }

  protected void Randomize()
  {
    Array directions = Enum.GetValues(typeof(BombGame.Direction));
    RotationBacking.TargetRotation = (BombGame.Direction)directions.GetValue(UnityEngine.Random.Range(0, directions.Length));
    List<bool[]> possibleSolutions = RuleManager.Instance.NeedyKnobRuleSet.LEDConfigurations;
    LEDConfiguration = possibleSolutions[UnityEngine.Random.Range(0, possibleSolutions.Count)];

    // A cycle that begins inside the panic window shows panic at once rather than waiting for the
    // check in Update.
    if (timer.Display.DisplayValue <= PanicSecondsRemaining)
    {
      MatchLEDsToConfig(LEDState.Panic);
    }
    else
    {
      MatchLEDsToConfig(LEDState.Normal);
    }
  }

  protected void MatchLEDsToConfig(LEDState ledState)
  {
    if (LEDConfiguration == null)
    {
      foreach(NeedyKnobLED l in LEDs)
      {
        l.SetInactive();
      }
    }
    else
    {
      // LEDs is indexed by pattern position, so it needs at least as many entries as the pattern.
      for (int i = 0; i < LEDConfiguration.Length; ++i)
      {
        if (LEDConfiguration[i])
        {
          switch (ledState)
          {
            case LEDState.Panic: LEDs[i].StartPanic(); break;
            case LEDState.Strike:
              {
                LEDs[i].StopPanic();
                LEDs[i].SetStrike();
              }
              break;
            case LEDState.Normal:
            default:
              {
                LEDs[i].StopPanic();
                LEDs[i].SetPass();
              }
              break;
          }
        }
        else
        {
          LEDs[i].SetInactive();
        }
      }
    }
  }
  #endregion
}
