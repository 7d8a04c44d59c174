using System.Collections;
using UnityEngine;

namespace Trackables
{
	/// <summary>
	/// One LED of the needy knob: off, lit for its configuration, or red; in a panic the lit LED
	/// blinks.
	/// </summary>
	public class NeedyKnobLED : MonoBehaviour
	{
		public GameObject OffLight;

		public GameObject PassLight;

		public GameObject StrikeLight;

		public float PanicBlinkRate = 0.1f;

		protected GameObject litLight;

		protected bool isPanicking;

		public void SetInactive()
		{
			Show(OffLight);
		}

		public void SetPass()
		{
			Show(PassLight);
		}

		public void SetStrike()
		{
			Show(StrikeLight);
		}

		public void StartPanic()
		{
			// Called every frame of the panic; one blink loop is enough.
			if (!isPanicking && gameObject.activeInHierarchy)
			{
				isPanicking = true;
				StartCoroutine(PanicRoutine(litLight));
			}
		}

		public void StopPanic()
		{
			isPanicking = false;
			StopAllCoroutines();
		}

		protected IEnumerator PanicRoutine(GameObject light)
		{
			while (true)
			{
				Show(OffLight);
				yield return new WaitForSeconds(PanicBlinkRate);
				Show(light);
				yield return new WaitForSeconds(PanicBlinkRate);
			}
		}

		protected void Show(GameObject light)
		{
			litLight = light;
			OffLight.SetActive(light == OffLight);
			PassLight.SetActive(light == PassLight);
			StrikeLight.SetActive(light == StrikeLight);
		}
	}
}
