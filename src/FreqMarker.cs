/*
 * Moves this marker along the line from StartPoint to EndPoint to show the Morse module's tuned
 * frequency, easing toward each new position at a fixed rate instead of jumping.
 */
using UnityEngine;

public class FreqMarker : MonoBehaviour
{
  public MorseCodeComponent MorseComponent;
  public Transform          StartPoint;
  public Transform          EndPoint;

  public int    StartFreq = 500;
  public int    EndFreq = 600;
  public float  Speed = 0.25f;

  protected float currentValue;

  private void Awake()
  {
    transform.localPosition = StartPoint.localPosition;
    currentValue = 0.0f;
  }

  private void Update()
  {
    // Maps the frequency onto 0..1 between StartFreq and EndFreq; with the defaults, 550 gives
    // (550 - 500) / 100 = 0.5.
    float target = (MorseComponent.CurrentFrequency - StartFreq) / (float)(EndFreq - StartFreq);
    if (target != currentValue)
    {
      float lastValue = currentValue;
      float delta = (target > currentValue) ? Speed : -Speed;
      currentValue += delta * Time.deltaTime;
      // Snaps to the target once this frame's step crosses it, so the value never oscillates
      // around it.
      if (((currentValue - target) > 0 && (lastValue - target) <= 0) ||
          ((currentValue - target) <= 0 && (lastValue - target) > 0))
      {
        currentValue = target;
      }
      // Lerp clamps its factor to 0..1, so frequencies outside the range pin the marker to an
      // endpoint.
      transform.localPosition = Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, currentValue);
    }
  }
}
