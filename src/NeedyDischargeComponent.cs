/*
 * Needy capacitor module: the timer counts down toward a strike, and holding the discharge switch
 * adds time back while a light and a rising tone show how close it is to expiring. shouldReset is
 * cleared, so a single expiry strikes, explodes the capacitor and ends the module in Terminated.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Records;

public class NeedyDischargeComponent : NeedyComponent
{

  public DeathBarParent DeathBarParent;
  protected DeathBar deathBarCountdown;

  public float DischargeSpeed = 5;

  public SpringedSwitch DischargeButton;
  bool buttonHeld = false;

  public LightBulb DischargeLight;
  public Capacitor Capacitor;
  public ToneGenerator ToneGenerator;
  public float MaxTone;
  public float MinTone;
  public float ToneStartTime;

  protected override void Awake()
  {
    base.Awake();
    ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.NeedyCapacitor;
  }

  protected override void Start()
  {
    base.Start();

    shouldReset = false;
    deathBarCountdown = DeathBarParent.DeathBar;
    deathBarCountdown.Value = 0;
    DischargeLight.Brightness = 0;
  }

  protected override void OnEnable()
  {
    base.OnEnable();
    DischargeButton.OnPush += OnPush;
    DischargeButton.OnRelease += OnRelease;
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    DischargeButton.OnPush -= OnPush;
    DischargeButton.OnRelease -= OnRelease;
  }

  protected override void Update()
  {
    base.Update();
    // After the capacitor explodes nothing below runs, so the bar, light and tone freeze.
    if (!Capacitor.Intact()) {
      return;
    }

    // Holding adds time back at DischargeSpeed seconds per second held.
    if (buttonHeld && timer.TimeRemaining <= timer.TotalTime)
    {
      timer.TimeRemaining += Time.deltaTime * DischargeSpeed;
      UpdateDeathBar();
      DischargeLight.Brightness = deathBarCountdown.Value;
      // Holding can push TimeRemaining past TotalTime, which makes the bar value negative.
      if (deathBarCountdown.Value < 0) {
        deathBarCountdown.Value = 0;
      }
    }
    else
    {
      DischargeLight.Brightness = 0;
      UpdateDeathBar();
    }

    if (timer.TimeRemaining < timer.TotalTime)
    {
      float timeElapsed = timer.TotalTime - timer.TimeRemaining;

      // Tone and volume ramp only after ToneStartTime seconds have elapsed; with TotalTime 40,
      // ToneStartTime 20 and 30 s elapsed, percent is 0.5, giving volume 0.125 and the midpoint
      // between MinTone and MaxTone.
      float percent = Mathf.Clamp((timeElapsed - ToneStartTime) / (timer.TotalTime - ToneStartTime), 0, 1);
      float tone = (percent * (MaxTone - MinTone)) + MinTone;
      ToneGenerator.SetVolume(percent / 4);
      ToneGenerator.PlayFrequency(tone);
    }
  }

  void UpdateDeathBar() {
    // The bar shows the fraction elapsed: 30 of 40 seconds remaining gives 0.25.
    deathBarCountdown.Value = 1-(timer.TimeRemaining / timer.TotalTime);
  }

  protected override void OnTimerExpired()
  {
    HandleStrike(InteractionTypeEnum.Needy);
    Capacitor.Explode();
    ToneGenerator.StopTune();
    base.OnTimerExpired();
  }

  protected override void OnTimerWarn()
  {
  }

  [ContextMenu("Start")]
  protected override void ResetAndStart()
  {
    base.ResetAndStart();
    DischargeLight.Brightness = 0;
    UpdateDeathBar();
  }

  public void OnPush()
  {
    buttonHeld = true;
  }

  public void OnRelease()
  {
    buttonHeld = false;
  }
}
