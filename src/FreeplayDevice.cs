/*
 * Drives a briefcase-style panel for setting up freeplay. Its keypad buttons and toggle switches
 * edit one shared FreeplaySettings object, and every edit calls RefreshText so the readouts and
 * DifficultyIndicator match it. Start restores the previous settings from ProgressionManager or
 * builds defaults, wires the input events and hides the contents until the case is picked up. Each
 * frame the module ceiling is recomputed from the mod limit and any room override's bomb casing.
 * Pressing start hands the settings to GameplayState through its static fields and enters
 * gameplay.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using BombGame;
using DarkTonic.MasterAudio;
using log4net;
using TMPro;
using UnityEngine;

public class FreeplayDevice : MonoBehaviour {
	protected static ILog logger = LogManager.GetLogger(typeof(FreeplayDevice));

	/// <summary>
	/// Module count bounds for the stock casing; the upper bound is raised through maxModules when
	/// mods or a larger casing allow more.
	/// </summary>
	public static int MIN_MODULE_COUNT = 3;
	public static int MAX_MODULE_COUNT = 11;
	/// <summary>
	/// Time bounds in seconds: 30 s up to 600 s (10:00), before extra modules add to the ceiling.
	/// </summary>
	public static float MIN_SECONDS_TO_SOLVE = 30;
	public static float MAX_SECONDS_TO_SOLVE = 10 * 60;
	/// <summary>
	/// Each time button press moves the timer by 30 s, e.g. 5:00 to 5:30.
	/// </summary>
	protected static readonly float TIMER_INCREMENT = 30;
	
	public KeypadButton TimeIncrement;
	public KeypadButton TimeDecrement;
	public TextMeshPro TimeText;
	public KeypadButton ModuleCountIncrement;
	public KeypadButton ModuleCountDecrement;
	public TextMeshPro ModuleCountText;
	public ToggleSwitch NeedyToggle;
	public TextMeshPro NeedyText;
	public ToggleSwitch HardcoreToggle;
	public TextMeshPro HardcoreText;
	public KeypadButton StartButton;
	public ToggleSwitch ModsOnly;

	public DifficultyIndicator DifficultyIndicator;
	public GameObject ModsOnlyLabel;
	public FreeplayScreen Screen;
	/// <summary>
	/// Objects switched off by HideContents and on by ShowContents; null entries are skipped.
	/// </summary>
	public List<GameObject> ObjectsToDisableOnLidClose;

	protected Animator animator;
	/// <summary>
	/// The single settings object that every button edits and that StartGame hands to gameplay.
	/// </summary>
	protected FreeplaySettings currentSettings;
	/// <summary>
	/// Largest module count any mod bomb casing allows, read once in Start.
	/// </summary>
	private int maxModBombModules;

	protected bool isOpen = false;
	/// <summary>
	/// Current upper bound for ModuleCount and the base for the time ceiling; recomputed every
	/// frame in UpdateMaxModules.
	/// </summary>
	private int maxModules;

	protected virtual void Start()
	{
		animator = GetComponent<Animator>();
		GetComponent<Selectable>().OnInteract += PickUp;

		FreeplaySettings lastFreeplaySettings = ProgressionManager.Instance.GetLastFreeplaySettings();
		// A demo setting can force defaults even when saved settings exist.
		bool shouldForgetSettings = (DemoManager.Instance.Settings != null && DemoManager.Instance.Settings.ForgetLastGameSettings);
		if (lastFreeplaySettings != null && !shouldForgetSettings)
		{
			currentSettings = lastFreeplaySettings;
		}
		else
		{
			currentSettings = FreeplaySettings.CreateDefaultFreeplaySettings();
		}

		TimeIncrement.OnPush += IncreaseTime;
		TimeDecrement.OnPush += DecreaseTime;
		ModuleCountIncrement.OnPush += IncreaseModuleCount;
		ModuleCountDecrement.OnPush += DecreaseModuleCount;
		NeedyToggle.OnToggle += ToggleNeedy;
		HardcoreToggle.OnToggle += ToggleHardcore;
		StartButton.OnPush += StartGame;

		NeedyToggle.OnHandleDirection += ConsumeLeftRightInputs;
		HardcoreToggle.OnHandleDirection += ConsumeLeftRightInputs;

		// SetInitialState only positions the switches and does not raise OnToggle, so the settings
		// are not rewritten here.
		NeedyToggle.SetInitialState(currentSettings.HasNeedy);
		HardcoreToggle.SetInitialState(currentSettings.IsHardCore);
		GetComponent<FloatingHoldable>().OnLetGo += OnLetGo;


		// The mods-only switch is offered only when mods are enabled and at least one solvable mod
		// module exists; otherwise it is made unselectable and its label renderers are hidden.
		if (ModManager.Instance.ModsEnabled && ModManager.Instance.GetSolvableBombModules().Count > 0)
		{
			ModsOnly.SetInitialState(currentSettings.OnlyMods);
			ModsOnly.OnToggle += ToggleModsOnly;
			ModsOnly.GetComponent<Selectable>().SelectableArea.ActivateSelectableArea();

			// Since the last interactable is not in a line, change which object moving right from HardCore toggles goes to 
			StartButton.OnHandleDirection += SwitchToKeyAndConsumeInputs;
		}
		else
		{
			// disable the last interactable because we don't need it and we want to conserve space
			ModsOnly.GetComponent<Selectable>().SelectableArea.DeactivateSelectableArea();
			ModsOnly.GetComponent<Selectable>().enabled = false;
			foreach (Renderer labelRenderer in ModsOnlyLabel.GetComponentsInChildren<Renderer>())
			{
				labelRenderer.enabled = false;
			}
			// revert back to normal for the last interactable to avoid weirdness when this object is at this location or is far back
			StartButton.OnHandleDirection += ConsumeLeftRightInputs;
		}

		RefreshText();
		SetupScreen();
		// The case starts closed, so isOpen is false here and the listed objects are deactivated
		// until PickUp.
		HideContents();

		maxModBombModules = ModManager.Instance.GetMaximumModules();
		// Initial ceiling: mods allowing 23 modules give 23, while none above 11 give 11.
		maxModules = Mathf.Max(maxModBombModules, MAX_MODULE_COUNT);
	}

	/// <summary>
	/// Recomputing every frame picks up a room override that is set while this panel is alive.
	/// </summary>
	protected void Update()
	{
		UpdateMaxModules();
	}

	protected void UpdateMaxModules()
	{
		// GameplayRoomPrefabOverride is a static on GameplayState; when it is null, only the mod
		// limit and the stock maximum apply.
		GameplayRoom gameplayRoomOverride = (GameplayState.GameplayRoomPrefabOverride == null ? null : GameplayState.GameplayRoomPrefabOverride.GetComponent<GameplayRoom>());

		if ((gameplayRoomOverride != null) && (gameplayRoomOverride.BombPrefabOverride != null))
		{
			// Some bomb casings can hold more modules than the default limit.
			int bombMaxModules = gameplayRoomOverride.BombPrefabOverride.GetComponent<Bomb>().GetMaxModules();
			maxModules = Mathf.Max(MAX_MODULE_COUNT, bombMaxModules);
			maxModules = Mathf.Max(maxModules, maxModBombModules);
		}
		else
		{
			maxModules = Mathf.Max(maxModBombModules, MAX_MODULE_COUNT);
		}

		// Clamp the user's current selection to the new max range
		if (currentSettings.ModuleCount > maxModules)
		{
			currentSettings.ModuleCount = maxModules;
			// RefreshText runs only when the count actually had to drop, so the text is not
			// rebuilt every frame.
			RefreshText();
		}
	}

	protected void SetupScreen()
	{
		// Highlighting any control switches the info screen to the matching explanation; both time
		// buttons share one state, as do both module buttons.
		TimeIncrement.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Time;
		};
		TimeDecrement.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Time;
		};
		ModuleCountIncrement.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Modules;
		};
		ModuleCountDecrement.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Modules;
		};
		NeedyToggle.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Needy;
		};
		HardcoreToggle.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Hardcore;
		};
		ModsOnly.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.ModsOnly;
		};
		StartButton.GetComponent<Selectable>().OnHighlight += () => {
			Screen.CurrentState = FreeplayScreen.State.Start;
		};
	}

	protected void IncreaseTime()
	{
		// The time ceiling grows with the module ceiling: with maxModules 11 it stays 600 s; with
		// 23 it is 600 + 12 × 60 = 1320 s (22:00).
		float maxSeconds = MAX_SECONDS_TO_SOLVE + ((maxModules - MAX_MODULE_COUNT) * 60); // A minutes extra per extra module
		// Clamp keeps the value between 30 s and the ceiling, so a press at the limit leaves it
		// unchanged.
		currentSettings.Time = Mathf.Clamp(currentSettings.Time + TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, maxSeconds);
		RefreshText();
	}

	protected void DecreaseTime()
	{
		float maxSeconds = MAX_SECONDS_TO_SOLVE + ((maxModules - MAX_MODULE_COUNT) * 60); // A minutes extra per extra module
		// Decreasing from 0:30 stays at 0:30; a value above a ceiling that has since shrunk is
		// pulled down to that ceiling.
		currentSettings.Time = Mathf.Clamp(currentSettings.Time - TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, maxSeconds);
		RefreshText();
	}

	protected void EnableHardcore()
	{
		currentSettings.IsHardCore = true;
		RefreshText();
	}

	protected void DisableHardcore()
	{
		currentSettings.IsHardCore = false;
		RefreshText();
	}

	protected void IncreaseModuleCount()
	{
		// The count stays within 3 to maxModules; e.g. at 11 with maxModules 11, another press
		// keeps 11.
		currentSettings.ModuleCount = Mathf.Clamp(currentSettings.ModuleCount + 1, MIN_MODULE_COUNT, maxModules);
		RefreshText();
	}

	protected void DecreaseModuleCount()
	{
		currentSettings.ModuleCount = Mathf.Clamp(currentSettings.ModuleCount - 1, MIN_MODULE_COUNT, maxModules);
		RefreshText();
	}

	protected void ToggleNeedy(bool isEnabled)
	{
		currentSettings.HasNeedy = isEnabled;
		RefreshText();
	}

	protected void ToggleHardcore(bool isEnabled)
	{
		currentSettings.IsHardCore = isEnabled;
		RefreshText();
	}

	protected void ToggleModsOnly(bool isEnabled)
	{
		currentSettings.OnlyMods = isEnabled;
		RefreshText();
	}

	protected void RefreshText()
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(currentSettings.Time);
		// Total minutes are not capped at 59, so 1320 s shows as 22:00 and 330 s as 5:30.
		TimeText.text = string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
		ModuleCountText.text = string.Format("{0}", currentSettings.ModuleCount);
		NeedyText.text = (currentSettings.HasNeedy ? "ON" : "OFF");
		HardcoreText.text = (currentSettings.IsHardCore ? "ON" : "OFF");

		// The indicator is reconfigured on every change from time, count, needy and hardcore.
		DifficultyIndicator.Configure(currentSettings.Time, currentSettings.ModuleCount, currentSettings.HasNeedy, currentSettings.IsHardCore);
	}

	[ContextMenu("Push Start Button")]
	protected void StartGame()
	{
		ProgressionManager.Instance.RecordStartedAGame();
		// Saving before the scene change lets the next Start restore these settings.
		ProgressionManager.Instance.RecordLastFreeplaySettings(currentSettings);

		GameplayState.MissionToLoad = FreeplayMissionGenerator.FREEPLAY_MISSION_ID;
		// GameplayState.EnterState reads these statics and, on seeing the freeplay mission ID,
		// builds the mission from FreeplaySettings, so both must be set before EnterGameplayState.
		GameplayState.FreeplaySettings = currentSettings;
		SceneManager.Instance.EnterGameplayState(false);
	}

	/*
	 * These methods consume inputs, preventing players from accidentally
	 * navigating backwards when they intend to navigate between toggles/buttons
	 */
	protected bool ConsumeLeftRightInputs(InteractiveObject obj, Direction direction)
	{
		// Returning true swallows horizontal moves; up and down return false and proceed normally.
		if (direction == Direction.Left || direction == Direction.Right)
		{
			return true;
		}
		return false;
	}

	protected bool SwitchToKeyAndConsumeInputs(InteractiveObject obj, Direction direction)
	{
		if (direction == Direction.Left)
		{
			return true;
		}
		else if (direction == Direction.Right)
		{
			// Right explicitly selects the mods-only switch, then reports the input as consumed.
			KTInputManager.Instance.SelectableManager.Select(ModsOnly.GetComponent<Selectable>(), true);
			return true;
		}
		return false;
	}

	protected bool PickUp()
	{
		// Opens only on the first interaction while closed; later presses still return true.
		if (!isOpen)
		{
			isOpen = true;
			// isOpen must be set first, because ShowContents does nothing while closed.
			ShowContents();
			animator.SetBool("IsOpen", true);
		}

		return true;
	}

	protected void OnLetGo()
	{
		// Releasing the case resets the info screen to the veto summary. Within this class
		// HideContents is called only from Start, so releasing does not deactivate the contents
		// here.
		Screen.CurrentState = FreeplayScreen.State.Start;
		if (isOpen)
		{
			isOpen = false;
			animator.SetBool("IsOpen", false);		
		}

	}

	public void PlayBriefcaseOpenSfx()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_open", transform);
	}

	public void PlayBriefcaseCloseSfx()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_close", transform);
	}
	/*
	 * Hide the briefcase's child objects while the lid is closed
	 */
	public void HideContents()
	{
		// Acts only while closed, so calling it with the lid open does nothing.
		if (!isOpen && ObjectsToDisableOnLidClose != null)
		{
			foreach (GameObject go in ObjectsToDisableOnLidClose)
			{
				if (go != null)
				{
					go.SetActive(false);
				}
			}
		}
	}


	/*
	 * Show the briefcase's child objects and refresh their display when the lid is open
	 */
	public void ShowContents()
	{
		if (isOpen && ObjectsToDisableOnLidClose != null)
		{
			foreach (GameObject go in ObjectsToDisableOnLidClose)
			{
				if (go != null)
				{
					go.SetActive(true);
				}
			}

			// Runs after reactivation so the newly enabled objects show current values.
			DifficultyIndicator.Configure(currentSettings.Time, currentSettings.ModuleCount, currentSettings.HasNeedy, currentSettings.IsHardCore);
			RefreshText();
		}
	}

}
