using TMPro;
using UnityEngine;

/// <summary>
/// The bomb's serial number: five letters or digits and a final digit, drawn when the widget is
/// placed. The rule sets read it through the queries below.
/// </summary>
public class SerialNumber : Widget
{
	public TextMeshPro SerialText;

	protected const string CHARACTERS = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	public string SerialNumberString { get; protected set; }

	public override void InitWidget(WidgetManager widgetManager)
	{
		base.InitWidget(widgetManager);
		string serial = string.Empty;
		for (int i = 0; i < 5; i++)
		{
			serial += CHARACTERS[Random.Range(0, CHARACTERS.Length)];
		}
		SerialNumberString = serial + Random.Range(0, 10);
		if (SerialText != null)
		{
			SerialText.text = SerialNumberString;
		}
		logger.DebugFormat("Serial number: {0}", SerialNumberString);
	}

	protected int GetLastDigit()
	{
		return SerialNumberString[SerialNumberString.Length - 1] - '0';
	}

	public bool IsLastDigitEven()
	{
		return GetLastDigit() % 2 == 0;
	}

	public bool ContainsVowel()
	{
		return SerialNumberString.IndexOfAny("AEIOU".ToCharArray()) >= 0;
	}
}
