/*
 * Drives an LED's brightness by tweening one value into both the material's _Blend float and the
 * glow object's uniform scale, so the LED never moves and no light is added. Blink keeps a
 * coroutine calling SetIntensity, which a later SetIntensity with hold true stops.
 */
using UnityEngine;
using System.Collections;

// On-off LED which provides continually adjustable intensity, without affecting the LED's position and without 
// using additional Unity lights 
public class AdjustableIntensityLED : MonoBehaviour
{
    public MeshRenderer LEDRenderer;
    public GameObject LightGlow;

	protected float currentIntensity;
	
	protected void Awake()
	{
        // Reading material gives this renderer its own material instance, and that instance is
        // registered with InstanceDestroyer together with the LED object.
        InstanceDestroyer.AddObjectToDestroy(LEDRenderer.gameObject, LEDRenderer.GetComponent<Renderer>().material);
	}

	public void SetIntensity(float targetIntensity, float time, bool hold)
	{
		if (hold)
		{
			StopAllCoroutines();
		}

        // The tween starts from currentIntensity, which each tween step overwrites, so a new fade
        // begins wherever the previous one stopped.
        LeanTween.value(this.gameObject, UpdateMaterialIntensity, currentIntensity, targetIntensity, time);
	}

	protected void UpdateMaterialIntensity(float intensity)
	{
		currentIntensity = intensity;
		LEDRenderer.material.SetFloat("_Blend", intensity);

		// Mathf.Lerp clamps its t, so an intensity of 1.5 writes 1.5 to _Blend but scales the glow
		// only to 1.
		float scale = Mathf.Lerp(0, 1, currentIntensity);
		LightGlow.transform.localScale = new Vector3(scale, scale, scale);
	}

	public void Blink(float blinkDuration, float maxIntensity)
	{
		StopAllCoroutines();
		StartCoroutine(BlinkCoroutine(blinkDuration, maxIntensity));
	}

	protected IEnumerator BlinkCoroutine(float blinkDuration, float maxIntensity)
	{
		while (true)
		{
			SetIntensity(maxIntensity, blinkDuration / 2f, false);
			yield return new WaitForSeconds(blinkDuration);
			SetIntensity(0, blinkDuration / 2f, false);
			yield return new WaitForSeconds(blinkDuration);
		}
	}
}
