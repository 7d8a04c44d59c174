/*
 * Cycles through a list of characters with up and down keypad buttons. It wraps at both ends and
 * shows the current character on a text display.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharSpinner : MonoBehaviour, IButtonParent
{
	public KeypadButton UpButton;

	public KeypadButton DownButton;

	public TextMeshPro Display;

	private int currentIndex;

	public List<char> Options;

	public void Init()
	{
		currentIndex = 0;
		UpButton.ParentComponent = this;
		// Button indices route presses: index 0 steps back and any other index steps forward.
		UpButton.ButtonIndex = 0;
		UpButton.PunchAmplitudeModifier = 0.25f;
		DownButton.ParentComponent = this;
		DownButton.ButtonIndex = 1;
		DownButton.PunchAmplitudeModifier = 0.25f;
	}

	private void Start()
	{
		Init();
	}

	private void Previous()
	{
		if (Options == null || Options.Count <= 0)
		{
			return;
		}
		// Wraps from the first option to the last; with three options, index 0 becomes 2.
		if (currentIndex == 0)
		{
			currentIndex = Options.Count - 1;
		}
		else
		{
			currentIndex--;
		}
		UpdateDisplay();
	}

	private void Next()
	{
		if (Options != null && Options.Count > 0)
		{
			if (currentIndex == Options.Count - 1)
			{
				currentIndex = 0;
			}
			else
			{
				currentIndex++;
			}
			UpdateDisplay();
		}
	}

	public char GetCurrentChar()
	{
		// Throws if Options is null or empty, unlike the stepping methods, which return early.
		return Options[currentIndex];
	}

	public void UpdateDisplay()
	{
		if (Options != null && currentIndex < Options.Count)
		{
			// Init does not call this, so the display keeps its previous text until the first
			// press.
			Display.text = string.Empty + Options[currentIndex];
		}
	}

	public bool ButtonDown(int index)
	{
		if (index == 0)
		{
			Previous();
		}
		else
		{
			Next();
		}
		return false;
	}

	public bool ButtonUp(int index)
	{
		return false;
	}

	public bool IsLocked()
	{
		return false;
	}
}
