/*
 * Drives a seven-segment readout from two groups of keypad buttons: holding a button counts the
 * display one step at a time toward ten times its one-based index, and releasing it counts back to
 * zero. Indices run on from the read buttons into the vent buttons.
 */
using Assets.Scripts.KMComponents;
using UnityEngine;

namespace Assets.Prototype.GasVent
{
	public class GasVentComponent : BombComponent, IButtonParent
	{
		protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(GasVentComponent));

		public KeypadButton[] ReadButtons;
		public KeypadButton[] VentButtons;
		public SevenSegDisplay Readout;
		public float CountTime = .035f;

		protected override void Start()
		{
			base.Start();

			var index = 0;
			for (var i = 0; i < ReadButtons.Length; i++)
			{
				ReadButtons[i].ParentComponent = this;
				ReadButtons[i].ButtonIndex = index++;
			}
			for (var i = 0; i < VentButtons.Length; i++)
			{
				VentButtons[i].ParentComponent = this;
				VentButtons[i].ButtonIndex = index++;
			}

			Readout.On = true;
		}

		public bool ButtonDown(int index)
		{
			// Stopping the running count first keeps two counts from stepping DisplayValue at
			// once. Example: index 2 counts toward 30.
			StopAllCoroutines();
			StartCoroutine(CountTo((index + 1) * 10));

			return false;
		}

		protected System.Collections.IEnumerator CountTo(int targetValue)
		{
			while (Readout.DisplayValue != targetValue)
			{
				if (targetValue > Readout.DisplayValue)
				{
					Readout.DisplayValue += 1;
				}
				else
				{
					Readout.DisplayValue -= 1;
				}
				yield return new WaitForSeconds(CountTime);
			}
		}

		public bool ButtonUp(int index)
		{
			StopAllCoroutines();
			StartCoroutine(CountTo(0));

			return false;
		}

		public bool IsLocked()
		{
			// Buttons stop responding once the bomb has detonated.
			return Bomb.HasDetonated;
		}
	}
}
