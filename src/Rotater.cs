/*
 * Turns an object around its local Y axis towards a target direction at a fixed angular speed.
 * Setting TargetRotation records the start angle and time and works out the end time; Update then
 * interpolates between the two angles until the target is reached.
 */
using UnityEngine;
using log4net.Config;

/** Dumb little script to rotate an object to a given rotation at a constant speed. */
public class Rotater : MonoBehaviour
{
  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(Rotater));

  public BombGame.Direction TargetRotation {
    get { return targetRotation; }

    set {
      // The rotation is reconfigured only when the direction actually changes.
      if (targetRotation != value) {
        targetRotation = value;
        ConfigureTarget();
      }
    }
  }

  public float RotationSpeed = 10.0f;

  protected float targetEuler;
  protected float startEuler;
  protected float startSeconds;
  protected float endSeconds;
  protected BombGame.Direction targetRotation;

  protected void ConfigureTarget()
  {
    startEuler = transform.localEulerAngles.y;
    startSeconds = Time.timeSinceLevelLoad;

    targetEuler = BombGame.Constants.EulerAngleFromRotation(TargetRotation);

    // Uses the target plus 360 when that is nearer to the start. For example, a start of 350 and a
    // target of 0 give a target of 360, a 10° turn. Only 360 is ever added, so a start of 10 and a
    // target of 270 turn through 260°.
    if (Mathf.Abs(targetEuler - startEuler) >
        Mathf.Abs(targetEuler + 360f - startEuler)) {
      targetEuler += 360f;
    }

    var angleDifference = targetEuler - startEuler;
    // At the default speed of 10, a 10° turn takes 1 second.
    var secondsDuration =  Mathf.Abs(angleDifference) / RotationSpeed;

    endSeconds = secondsDuration + startSeconds;
  }

  void Update()
  {
    if (startEuler != targetEuler) {
      // Mathf.Lerp clamps the ratio to [0, 1], so once the end time passes, euler.y equals
      // targetEuler exactly and the check below stops further updates.
      float secondsRatio = (Time.timeSinceLevelLoad - startSeconds) / (endSeconds - startSeconds);
      Vector3 euler = transform.localEulerAngles;
      euler.y = Mathf.Lerp(startEuler, targetEuler, secondsRatio);

      transform.localEulerAngles = euler;

      if (euler.y == targetEuler) {
        startEuler = targetEuler;
        Logger.Info("Rotater finished rotating to target: " + targetEuler);
      }
    }
  }
}
