/*
 * Runs a five-stage memory puzzle. Each stage shows one digit from a sequence generated up front
 * and shuffles the labels 1 to 4 across the buttons. A press is recorded by index and by label,
 * then passed to the memory rule set, which can look back at earlier stages through the GetIndexOf
 * methods. HandleCorrectEntry moves to the next stage or solves. HandleIncorrectEntry strikes and
 * restarts at stage 0 with a new sequence. buttonsEmerged and isInputValid make ButtonDown ignore
 * presses while the buttons sink and rise between stages.
 */
using System.Collections.Generic;
using UnityEngine;
using log4net;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Rules;

public class MemoryComponent : BombComponent, IButtonParent
{
	public KeypadButton[] Buttons;
	public TMPro.TextMeshPro DisplayText;
	public StageIndicatorBar StageIndicator;

	protected static ILog logger = LogManager.GetLogger(typeof(MemoryComponent));

	/// <summary>
	/// Length of DisplaySequence and the number of correct entries needed to solve.
	/// </summary>
	public static readonly int NUM_STAGES = 5;

	/// <summary>
	/// Set at the start of EmergeButtons and cleared at the start of SinkButtons, so it can be true
	/// before the last button has finished rising.
	/// </summary>
	bool buttonsEmerged;
	protected int currentStage;
	/// <summary>
	/// Cleared as soon as an entry is judged. It is set again only once the next stage's digit is
	/// shown or the puzzle has been reset.
	/// </summary>
	protected bool isInputValid;
	
    /// <summary>
    /// Parallel lists in which entry i records the press made in stage i, by button position and by
    /// label, for the look-back queries.
    /// </summary>
    protected List<int> buttonIndicesPressed = new List<int>();
    protected List<string> buttonLabelsPressed = new List<string>();

    public string DisplaySequence { get; protected set; }

	/// <summary>
	/// Every write also updates the on-screen stage indicator.
	/// </summary>
	public int CurrentStage
	{
		get
		{
			return currentStage;
		}
		protected set
		{
			currentStage = value;
			StageIndicator.SetStage(currentStage);
		}
	}

	protected override void Awake()
    {
        base.Awake();
		buttonsEmerged = false;
	
		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Memory;

		for (int i=0; i < Buttons.Length; i++)
		{
			Buttons[i].ParentComponent = this;
			Buttons[i].ButtonIndex = i;
			Buttons[i].SetText ("");
			// Buttons start lowered and unlabelled; Activate raises them.
			Buttons[i].SetAnimationNoTween(KeypadButton.AnimationState.Sink);
		}

		DisplayText.GetComponent<Renderer>().enabled = false;
    }

	/// <summary>
	/// Creates the sequence and labels before the buttons emerge, so the player never sees them
	/// blank.
	/// </summary>
	public override void Activate()
	{
		base.Activate();
		DisplayText.GetComponent<Renderer>().enabled = true;
		SetRandomState();

        StartCoroutine(EmergeButtons());
	}
		
	/// <summary>
	/// Staggers the buttons by 0.05 s each, then waits 1 s so the 0.75 s sink tween can finish.
	/// Example: four buttons take 0.2 s to all start sinking, and 1.2 s in total.
	/// </summary>
	protected IEnumerator SinkButtons()
	{
		buttonsEmerged = false;

		for (int i=0; i < Buttons.Length; i++)
		{
			yield return new WaitForSeconds(0.05f);

			KeypadButton button = Buttons[i];
			button.SetAnimation(KeypadButton.AnimationState.Sink);
		}

		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Clears any latch so that every button is free for the new stage; the final 0.75 s matches
	/// the length of the emerge tween.
	/// </summary>
	protected IEnumerator EmergeButtons()
	{
		buttonsEmerged = true;

		for (int i=0; i < Buttons.Length; i++)
		{
			yield return new WaitForSeconds(0.05f);

			KeypadButton button = Buttons[i];
			button.IsStayingDown = false;
			button.SetAnimation(KeypadButton.AnimationState.Emerge);
		}

		yield return new WaitForSeconds(0.75f);
	}

    protected void SetRandomState()
    {
        CurrentStage = 0;
        buttonIndicesPressed.Clear();
        buttonLabelsPressed.Clear();
        DisplaySequence = string.Empty;
        for (int i = 0; i < NUM_STAGES; i++)
        {
            // Range with int arguments excludes the upper bound, so each digit is 1 to 4.
            // Appending the int builds a five-character string such as "31442".
            DisplaySequence += Random.Range(1, 5);
        }
        DisplayText.text = DisplaySequence[CurrentStage].ToString();
		ShuffleButtonLabels ();
        logger.DebugFormat("Display set to {0}", DisplayText.text);

		isInputValid = true;
    }

	private void ShuffleButtonLabels()
	{
		// The labels are a shuffled set of 1 to 4, one per button, so Buttons must hold no more
		// than four entries.
		var digitList = new List<string> { "1", "2", "3", "4" };
		digitList.Shuffle();
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].SetText(digitList[i]);
		}
		logger.DebugFormat("Button labels are {0}", string.Join(",", digitList.ToArray()));
	}

	public void HandleCorrectEntry()
    {
        if (this.IsSolved)
        {
            return;
        }

        // Blocks further presses while the transition runs.
        isInputValid = false;

        // A correct entry in stages 0 to 3 advances to the next stage; a correct entry in stage 4
        // solves.
        if (CurrentStage < NUM_STAGES - 1)
		{
            StartCoroutine(GoToNextStage());
		}
		else
		{
            //Cheap hack, since the first stage is not at the top of the indicator
            StageIndicator.SetStage(StageIndicator.NumStages+1);
            HandlePass();
		}
    }

	protected IEnumerator GoToNextStage()
	{
		DisplayText.text = "";
		// The stage goes up before the waits, so look-back queries made during the transition
		// already treat the finished stage as past.
		CurrentStage += 1;
		yield return new WaitForSeconds(0.75f);
		yield return StartCoroutine (SinkButtons());
		ShuffleButtonLabels ();
		yield return StartCoroutine (EmergeButtons());

		DisplayText.text = DisplaySequence[CurrentStage].ToString();
		logger.DebugFormat ("Display set to {0}", DisplayText.text);
		isInputValid = true;
	}

    public void HandleIncorrectEntry()
    {
        // Stops any stage transition in progress, so it cannot turn input back on or overwrite the
        // display.
        StopAllCoroutines();
		isInputValid = false;
        HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);

        // No restart happens once the module is solved or the bomb has gone off.
        if (!IsSolved && !Bomb.HasDetonated)
        {
            StartCoroutine(IncorrectEntryRoutine());
        }
    }

	protected IEnumerator IncorrectEntryRoutine()
	{
		DisplayText.text = "";
		yield return new WaitForSeconds(0.75f);
		yield return StartCoroutine(SinkButtons());
		SetRandomState();
		yield return StartCoroutine(EmergeButtons());
	}

	public bool ButtonDown(int index)
    {
        // Presses count only once the buttons have emerged, the stage is accepting input, the
        // module is active and the bomb has not detonated.
        if (!buttonsEmerged || !isInputValid || !IsActive || Bomb.HasDetonated)
		{
            logger.DebugFormat("Button pressed while input is invalid!");
            return false;
		}

        buttonIndicesPressed.Add(index);
        buttonLabelsPressed.Add(Buttons[index].GetText());
        logger.DebugFormat("Memory button {0} pushed (label: {1}).", index, Buttons[index].GetText());
        // The press is recorded before the rule set judges it, so the rule set can read it; the
        // records are cleared later if the puzzle restarts.
        RuleManager.Instance.MemoryRuleSet.ButtonPushed(this, index);
        // Returning true latches the button down until the next EmergeButtons frees it.
        return !IsSolved;
    }

    /// <summary>
    /// Logs and returns -1 when no button carries that digit.
    /// </summary>
    internal int GetIndexOfButtonLabelled(int digit)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].GetText().Equals(digit.ToString()))
            {
                return i;
            }
        }
        logger.ErrorFormat("Could not find button labelled {0}", digit);
        return -1;
    }

	/// <summary>
	/// displayStage counts from 1, and only finished stages can be queried. Example: at
	/// CurrentStage 2, displayStage 2 maps to index 1 and succeeds, while 3 maps to 2 and returns
	/// -1.
	/// </summary>
	public int GetIndexOfButtonPressedInStage(int displayStage)
	{
		int stage = displayStage - 1;
		if (stage >= CurrentStage)
		{
			logger.ErrorFormat("Asked for button pressed in stage {0}, but current stage is {1}!", stage, CurrentStage);
			return -1;
		}

		return buttonIndicesPressed[stage];
	}

	/// <summary>
	/// Finds where the label pressed in an earlier stage sits now, after later shuffles may have
	/// moved it.
	/// </summary>
	public int GetIndexOfButtonWithSameLabelPressedInStage(int displayStage)
	{
		int stage = displayStage - 1;
		if (stage >= CurrentStage)
		{
			logger.ErrorFormat("Asked for label pressed in stage {0}, but current stage is {1}!", stage, CurrentStage);
			return -1;
		}

		string label = buttonLabelsPressed[stage];
		for (int i = 0; i < Buttons.Length; i++)
		{
			if (Buttons[i].GetText().Equals(label))
			{
				return i;
			}
		}

		logger.ErrorFormat("Asked for label pressed in stage {0}, no button with label {1} found!", stage, label);
		return -1;
	}

	public bool ButtonUp(int index)
    {
        return false;
    }

    public bool IsLocked()
    {
        return Bomb.HasDetonated;
    }
}
