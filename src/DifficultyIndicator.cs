/*
 * Turns a difficulty score from 0 to 10 into a needle angle and a warning LED. Configure derives
 * the score and assigns Difficulty, whose setter tweens the needle and switches the LED between
 * off and blinking.
 */
using UnityEngine;

// Class to control a little glass dial on the corner of the puzzle box, to indicate the current difficulty
public class DifficultyIndicator : MonoBehaviour 
{
    public GameObject Needle;

    public AdjustableIntensityLED RedLED;
    public float NeedleTime = 0.1f;
    public LeanTweenType TweenType = LeanTweenType.linear;

	public float MinDifficultyRotation, MaxDifficultyRotation;
	protected float difficulty;
    public float Difficulty
    {
        get
        {
            return difficulty;
        }
        set
        {
            difficulty = value;

			// Maps 0..10 linearly onto the rotation range and clamps it, so difficulty 5 lands
			// halfway and 12 stays at MaxDifficultyRotation.
			float targetRotation = Mathf.Clamp(MinDifficultyRotation + (difficulty / 10f) * (MaxDifficultyRotation - MinDifficultyRotation), MinDifficultyRotation, MaxDifficultyRotation);
            LeanTween.rotateLocal(Needle.gameObject, new Vector3(0, targetRotation, 0), NeedleTime).setEase(TweenType);

			if (difficulty < 6)
			{
				// Passing hold true stops a running blink coroutine before fading the LED out.
				RedLED.SetIntensity(0, 0.1f, true);
			}
			else
			{
				// Higher difficulty blinks faster: difficulty 6 gives 0.1 + 0.4 × 0.5 = 0.3 s, and
				// difficulty 10 gives 0.1 s.
				float blinkTime = Mathf.Clamp(0.1f + (1 - difficulty / 10f) * 0.5f, 0.1f, 0.5f);
				RedLED.Blink(blinkTime, 1);
			}
        }
    }

	public void Configure(float secondsToSolve, int moduleCount, bool needyIncluded, bool hardcoreMode)
	{
		float secondsPerModule = (secondsToSolve / 60f) / moduleCount;
		// The value is minutes per module, then e^(1/x) − 1: 300 s over 5 modules gives 1 and
		// about 1.72, and needy plus hardcore raise that to about 4.72.
		float modifier = Mathf.Exp(1f / secondsPerModule) - 1f;

		if (needyIncluded)
		{
			modifier++;
		}

		if (hardcoreMode)
		{
			modifier = modifier + 2f;
		}

		float difficulty = Mathf.Clamp(modifier, 0f, 10f);

		Difficulty = difficulty;
	}
}
