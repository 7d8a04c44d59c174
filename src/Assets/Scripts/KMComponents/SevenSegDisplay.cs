/*
 * Shows DisplayValue as zero-padded text. Setting On or DisplayValue redraws at once, and while
 * off the text is empty.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.KMComponents
{
	/// <summary>
	/// A numeric display of NumDigits digits; blank while off.
	/// </summary>
	public class SevenSegDisplay : MonoBehaviour
	{
		public TextMeshPro Text;

		public int NumDigits = 2;

		protected bool isOn = true;

		protected int displayValue;

		public bool On
		{
			get { return isOn; }
			set
			{
				isOn = value;
				UpdateText();
			}
		}

		public int DisplayValue
		{
			get { return displayValue; }
			set
			{
				displayValue = value;
				UpdateText();
			}
		}

		protected void UpdateText()
		{
			if (Text != null)
			{
				// PadLeft only widens the text: with NumDigits 2, 7 shows "07" but 123 stays
				// "123".
				Text.text = isOn ? displayValue.ToString().PadLeft(NumDigits, '0') : string.Empty;
			}
		}
	}
}
