/*
 * Asks the player to type the manual's verification code on an on-screen keypad or keyboard and
 * unlocks the bomb class once it equals ManualMetaData.LOCK_CODE. Buttons, number row and keypad
 * all go through AddDigit and RemoveDigit, which write into Digits and move the fade animation of
 * the matching DigitBackings along a shared currentDigit index. Submit joins the digit texts, and
 * CheckCode then either flashes IncorrectBacking and clears the entry or fades CorrectBacking in
 * and calls Unlock. Unlock records progress, drops selection and, after ExitDelay, moves to the
 * controls tutorial or leaves the unlock state.
 */
using Assets.Scripts.Manual;
using DarkTonic.MasterAudio;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Utility;
using BombGame;
using TMPro;
using UnityEngine;

public class VerificationScreen : MenuScreen
{
	// Input
	protected int lastSelectionIndex;

	// Visual content
	public TextMeshPro DescriptionText;
	public TextMeshPro VeriCodeFieldLabelText;

	// Functionality
	public TextMeshPro[] Digits;
	public VerificationDigitBacking[] DigitBackings;
	/// <summary>
	/// Index of the next slot to fill; AddDigit and RemoveDigit keep it between 0 and
	/// Digits.Length.
	/// </summary>
	private int currentDigit;

	public float CorrectFadeTime = 0.75f;
	public float ExitDelay = 1f;
	public FlashAndFadeVertAlpha IncorrectBacking;
	public VertexColor CorrectBacking;

	/// <summary>
	/// Platforms that do not require verification unlock at once, which also starts the delayed
	/// exit.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		DescriptionText.text = string.Format("This game requires Bomb Defusal Manual version {0} to play.\nPlease ensure that you have the correct manual version by\nentering its verification code below.", ManualMetaData.BOMB_CLASSIFICATION);
		VeriCodeFieldLabelText.text = string.Format("Manual version {0}\nverification code", ManualMetaData.BOMB_CLASSIFICATION);
		SetupButtons(GetComponent<Selectable>());

		foreach (VerificationDigitBacking vdb in DigitBackings)
		{
			vdb.Opacity = vdb.MinOpacity;
			vdb.SetAnimation(VerificationDigitBacking.AnimationState.Idle);
		}

		CorrectBacking.gameObject.SetActive(false);
		
		if (!AbstractPlatformUtil.Instance.RequiresVerificationScreen())
		{
			Unlock();
		}
	}

	/// <summary>
	/// Children 0 to 8 enter digits 1 to 9, child 10 enters 0, 11 deletes, 13 opens Learn More and
	/// 14 submits; children 9 and 12 get no handler here.
	/// </summary>
	protected void SetupButtons(Selectable buttonParent)
	{
		for (int i = 0; i < 9; ++i)
		{
			int digit = i + 1;
			// digit is copied per iteration so each closure keeps its own digit and not the final
			// loop value.
			buttonParent.Children[i].OnInteract += () => { AddDigit(digit); return false; };
		}

		buttonParent.Children[10].OnInteract += () => { AddDigit(0); return false; };
		buttonParent.Children[11].OnInteract += () => { RemoveDigit(); return false; };
		buttonParent.Children[13].OnInteract += () => { LearnMore(); return false; };
		buttonParent.Children[14].OnInteract += () => { Submit(); return false; };

		lastSelectionIndex = buttonParent.DefaultSelectableIndex;
	}

	/// <summary>
	/// Every entry starts with empty slots and the first backing fading in.
	/// </summary>
	public override void EnterScreenComplete()
	{
		ClearDigits();
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.Select(GetComponent<Selectable>().Children[lastSelectionIndex]);
	}

	/// <summary>
	/// Remembers which button had focus so the next SetupSelection selects it again.
	/// </summary>
	public override void ReleaseSelection()
    {
		base.ReleaseSelection();
		var buttons = GetComponent<Selectable>().Children;
		var currentSelectable = KTInputManager.Instance.GetCurrentSelectable();
		for (int i = 0; i < buttons.Length; ++i)
		{
			if (currentSelectable == buttons[i])
            {
				lastSelectionIndex = i;
				break;
            }
		}
		KTInputManager.Instance.RootSelectable = null;
	}

	protected override void Update()
	{
		base.Update();
		// For gamepad players this watches for wrong input and pushes the controls screen.
		if (KTInputManager.Instance.CurrentControlType == Assets.Scripts.Input.ControlType.Gamepad && selectionActive)
        {
			if(MenuManager.WasIncorrectInput(true))
            {
				MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsScreen, MenuManager.TransitionType.Push);
			}
		}


		// Desktop Keyboard Input
		if (!AbstractPlatformUtil.Instance.IsVRMode() && selectionActive)
		{
			// Numbers
			KeyCode[] codes = { KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3,
				KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8,
				KeyCode.Alpha9 };

			// codes runs from 0 to 9, so the array index is the digit entered; KPcodes below uses
			// the same mapping.
			for (int i = 0; i < codes.Length; ++i)
			{
				if (Input.GetKeyDown(codes[i]))
				{
					AddDigit(i);
				}
			}

			// Keypad
			KeyCode[] KPcodes = { KeyCode.Keypad0, KeyCode.Keypad1, KeyCode.Keypad2,
				KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6,
				KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9 };

			for (int i = 0; i < KPcodes.Length; ++i)
			{
				if (Input.GetKeyDown(KPcodes[i]))
				{
					AddDigit(i);
				}
			}

			//Enter
			if (Input.GetKeyDown(KeyCode.Return))
			{
				Submit();
			}

			//Backspace
			if (Input.GetKeyDown(KeyCode.Backspace))
			{
				RemoveDigit();
			}
		}
	}

	protected void LearnMore()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);
		MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.LearnMoreScreen, MenuManager.TransitionType.Push);
	}

	/// <summary>
	/// Empty slots add nothing, so a partly filled entry is compared as a shorter string.
	/// </summary>
	protected void Submit()
	{
		string code = string.Empty;

		foreach (TextMeshPro tmp in Digits)
		{
			code += tmp.text;
		}

		CheckCode(code);
	}

	protected void ClearDigits()
	{
		currentDigit = 0;

		foreach (TextMeshPro tmp in Digits)
		{
			tmp.text = string.Empty;
		}

		foreach (VerificationDigitBacking vdb in DigitBackings)
		{
			vdb.Opacity = vdb.MinOpacity;
			vdb.SetAnimation(VerificationDigitBacking.AnimationState.Idle);
		}

		DigitBackings[0].SetAnimation(VerificationDigitBacking.AnimationState.FadeIn);
	}

	/// <summary>
	/// Writes num into the current slot, shows its backing at full opacity and fades in the next
	/// backing.
	/// </summary>
	public void AddDigit(int num)
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);

		if (currentDigit < Digits.Length)
		{
			Digits[currentDigit].text = string.Empty + num;
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.Idle);
			DigitBackings[currentDigit].Opacity = DigitBackings[currentDigit].MaxOpacity;
		}

		// Update Backing Animations
		currentDigit++;
		if (currentDigit < Digits.Length)
		{
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.FadeIn);
		}

		// Presses after the last slot write nothing; the index still advances and, once it passes
		// Digits.Length, is set to 3.
		if (currentDigit > Digits.Length)
		{ currentDigit = 3; }
	}

	/// <summary>
	/// From currentDigit 2, backing 2 returns to idle at minimum opacity, the index drops to 1,
	/// backing 1 fades out and Digits[1] is cleared; at 0 the index stays 0 and slot 0 is cleared.
	/// </summary>
	public void RemoveDigit()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", transform);

		// Update Backing Animations
		if (currentDigit > 0 && currentDigit < DigitBackings.Length)
		{
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.Idle);
			DigitBackings[currentDigit].Opacity = DigitBackings[currentDigit].MinOpacity;
		}

		currentDigit--;
		if (currentDigit >= 0)
		{
			DigitBackings[currentDigit].SetAnimation(VerificationDigitBacking.AnimationState.FadeOut);
		}

		if (currentDigit < 0)
		{ currentDigit = 0; }

		Digits[currentDigit].text = string.Empty;
	}

	public void CheckCode(string code)
	{
		if (code == ManualMetaData.LOCK_CODE)
		{
			CorrectCode();
		}
		else
		{
			IncorrectCode();
		}
	}

	/// <summary>
	/// Selection is released first so no more keys reach the digits while CorrectBacking's alpha
	/// tweens from 0 to 1 over CorrectFadeTime, after which Unlock runs.
	/// </summary>
	protected void CorrectCode()
	{
		MasterAudio.PlaySoundAndForget("CorrectDigitalChime");

		ReleaseSelection();

		IncorrectBacking.Cancel();
		CorrectBacking.VertColor = new Color(1, 1, 1, 0);
		CorrectBacking.gameObject.SetActive(true);

		LeanTween.value(CorrectBacking.gameObject, (float newValue) => { CorrectBacking.VertColor = new Color(1, 1, 1, newValue); }, 0f, 1f, CorrectFadeTime)
			.setOnComplete(() => { Unlock(); });
	}

	/// <summary>
	/// Returns the entry to the first slot before IncorrectBacking flashes.
	/// </summary>
	protected void IncorrectCode()
	{
		MasterAudio.PlaySoundAndForget("strike");

		ClearDigits();
		IncorrectBacking.Flash();
	}

	/// <summary>
	/// The choice between the controls tutorial and leaving is made when the delay ends, not when
	/// Unlock is called.
	/// </summary>
	protected void Unlock()
	{
		ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
		ReleaseSelection();
		StartCoroutine(Util.PerformDelegateAfterDelayRoutine(ExitDelay, () =>
		{
			if (!ProgressionManager.Instance.HasCompletedControlsTutorial() && !KTInputManager.Instance.IsMotionControlMode())
			{
				MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
			}
			else
			{
				SceneManager.Instance.UnlockState.ExitTransition();
			}
		}));
	}

	/// <summary>
	/// Extends the base pause to the digit backings and IncorrectBacking; Resume mirrors it.
	/// </summary>
	public override void Pause()
    {
		base.Pause();
		foreach(VerificationDigitBacking vdb in DigitBackings)
        {
			vdb.Pause();
        }

		IncorrectBacking.Pause();
	}

	public override void Resume()
    {
		base.Resume();
		foreach (VerificationDigitBacking vdb in DigitBackings)
		{
			vdb.Resume();
		}

		IncorrectBacking.Resume();
	}
}
