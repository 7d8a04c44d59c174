using System.Collections;
using UnityEngine;

/// <summary>
/// A module's light: off until the module passes, then the pass light; a strike shows the strike
/// light for StrikeFlashTime seconds.
/// </summary>
public class StatusLight : MonoBehaviour
{
	public GameObject InactiveLight;

	public GameObject PassLight;

	public GameObject StrikeLight;

	public float StrikeFlashTime = 1f;

	protected bool hasPassed;

	protected void Awake()
	{
		Show(InactiveLight);
	}

	public void SetPass()
	{
		hasPassed = true;
		StopAllCoroutines();
		Show(PassLight);
	}

	public void FlashStrike()
	{
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(FlashStrikeRoutine());
		}
	}

	protected IEnumerator FlashStrikeRoutine()
	{
		Show(StrikeLight);
		yield return new WaitForSeconds(StrikeFlashTime);
		Show(hasPassed ? PassLight : InactiveLight);
	}

	protected void Show(GameObject light)
	{
		InactiveLight.SetActive(light == InactiveLight);
		PassLight.SetActive(light == PassLight);
		StrikeLight.SetActive(light == StrikeLight);
	}
}
