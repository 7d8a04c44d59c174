/*
 * Implements the big button module. On Start it picks a random label and colour. A press calls
 * OnHold, which starts a timer that Update advances each frame. Once the hold passes the
 * threshold, a random indicator LED lights. OnRelease then hands the result to the button rule
 * set, which decides between pass and strike. Depending on LidBehaviour, the lid opens on
 * selection or on interaction, and it closes when focus leaves the module.
 */
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using UnityEngine;

public class ButtonComponent : BombComponent, PressableButton.IParent
{
	public enum OpenLidBehaviour
	{
		OnSelection,
		OnInteraction
	}

	public OpenLidBehaviour LidBehaviour = OpenLidBehaviour.OnInteraction;

	public PressableButton button;

	public GameObject LED_Off;

	public GameObject LED_Red;

	public GameObject LED_White;

	public GameObject LED_Blue;

	public GameObject LED_Yellow;

	public Animator LidAnimator;

	/// <summary>
	/// Seconds the button must be held before the press counts as a hold and the indicator lights.
	/// </summary>
	protected float pressThreshold = 0.5f;

	/// <summary>
	/// Seconds held so far. A value of -1 means not pressed, and Update only advances values above
	/// -1.
	/// </summary>
	protected float heldDuration;

	protected bool isLidOpen;

	protected Selectable moduleSelectable;

	protected Selectable buttonSelectable;

	protected List<BombGame.BigButtonLEDColor> ValidLightUpColors;

	public BombGame.ButtonColor ButtonColor { get; protected set; }

	public BombGame.ButtonInstruction ButtonInstruction { get; protected set; }

	public BombGame.BigButtonLEDColor IndicatorColor { get; protected set; }

	public bool IsHolding { get; protected set; }

	protected override void Awake()
	{
		base.Awake();
		ComponentType = ComponentTypeEnum.BigButton;
	}

	protected override void Start()
	{
		base.Start();
		heldDuration = -1f;
		button.parentComponent = this;
		// The integer overload of Random.Range excludes its maximum, so indices run from zero to
		// the name count minus one.
		int randomIndex = Random.Range(0, System.Enum.GetNames(typeof(BombGame.ButtonInstruction)).Length);
		SetButtonInstruction((BombGame.ButtonInstruction)randomIndex);
		randomIndex = Random.Range(0, System.Enum.GetNames(typeof(BombGame.ButtonColor)).Length);
		ButtonColor = (BombGame.ButtonColor)randomIndex;
		button.SetColor(ButtonColor);
		IsHolding = false;
		SetIndicatorOff();
		moduleSelectable = GetComponent<Selectable>();
		moduleSelectable.OnSelect += OnModuleSelect;
		moduleSelectable.OnDeselect += OnModuleDeselect;
		moduleSelectable.OnInteract += OnModuleInteract;
		buttonSelectable = button.GetComponent<Selectable>();
		buttonSelectable.OnDeselect += OnButtonDeselect;
		buttonSelectable.OnCancel += OnButtonCancel;
		ValidLightUpColors = new List<BombGame.BigButtonLEDColor>();
		// Every indicator colour is a candidate. Casting indices to the enum relies on its values
		// running consecutively from zero.
		for (int i = 0; i < System.Enum.GetNames(typeof(BombGame.BigButtonLEDColor)).Length; i++)
		{
			ValidLightUpColors.Add((BombGame.BigButtonLEDColor)i);
		}
	}

	private void Update()
	{
		// Holding starts on the first frame the duration exceeds the threshold; with the 0.5 s
		// default, a press held 0.6 s lights the LED once.
		if (heldDuration > pressThreshold && !IsHolding)
		{
			IsHolding = true;
			StartHolding();
		}
		if (heldDuration > -1f)
		{
			heldDuration += Time.deltaTime;
		}
		// In motion control mode the lid follows the button's highlight every frame, overriding
		// OpenLid and CloseLid.
		if (KTInputManager.Instance.IsMotionControlMode())
		{
			LidAnimator.SetBool("IsLidOpen", buttonSelectable.Highlight.IsOn());
		}
	}

	protected bool OnModuleInteract()
	{
		if (LidBehaviour == OpenLidBehaviour.OnInteraction)
		{
			OpenLid();
		}
		return true;
	}

	public void OnModuleSelect()
	{
		if (LidBehaviour == OpenLidBehaviour.OnSelection)
		{
			OpenLid();
		}
	}

	public void OnModuleDeselect(Selectable newSelectable)
	{
		if (LidBehaviour != OpenLidBehaviour.OnSelection || !isLidOpen)
		{
			return;
		}
		// A deselection that moves to one of the module's own children keeps the lid open.
		bool selectionStaysInModule = false;
		if (newSelectable != null)
		{
			for (int i = 0; i < moduleSelectable.Children.Length; i++)
			{
				if (moduleSelectable.Children[i] == newSelectable)
				{
					selectionStaysInModule = true;
					break;
				}
			}
		}
		if (!selectionStaysInModule)
		{
			CloseLid();
		}
	}

	public void OnButtonDeselect(Selectable newSelectable)
	{
		// This runs whatever LidBehaviour is set. Moving focus back to the module keeps the lid
		// open, and any other target closes it.
		if (newSelectable != moduleSelectable)
		{
			CloseLid();
		}
	}

	public bool OnButtonCancel()
	{
		if (LidBehaviour == OpenLidBehaviour.OnInteraction)
		{
			CloseLid();
		}
		return true;
	}

	private void OpenLid()
	{
		if (!isLidOpen)
		{
			isLidOpen = true;
			Debug.Log("open lid");
			LidAnimator.SetBool("IsLidOpen", isLidOpen);
		}
	}

	private void CloseLid()
	{
		if (isLidOpen)
		{
			isLidOpen = false;
			Debug.Log("close lid");
			LidAnimator.SetBool("IsLidOpen", isLidOpen);
		}
	}

	private void SetButtonInstruction(BombGame.ButtonInstruction val)
	{
		ButtonInstruction = val;
		button.SetText(System.Enum.GetName(typeof(BombGame.ButtonInstruction), val).ToUpper());
	}

	public void OnHold()
	{
		// Resets the hold timer to zero so Update starts counting it.
		heldDuration = 0f;
		KTInputManager.Instance.AddInteractionPunch(base.transform.position, 0.5f);
	}

	public void StartHolding()
	{
		BombGame.BigButtonLEDColor val = ValidLightUpColors[Random.Range(0, ValidLightUpColors.Count)];
		SetIndicatorColor(val);
	}

	public void OnRelease()
	{
		// A release after more than one second adds a reverse punch.
		if (heldDuration > 1f)
		{
			KTInputManager.Instance.AddInteractionPunch(base.transform.position, -0.35f);
		}
		// The rule set is consulted before IsHolding and the indicator are reset, so it still sees
		// the state of this hold.
		HandleRelease(heldDuration);
		IsHolding = false;
		heldDuration = -1f;
		SetIndicatorOff();
	}

	protected void SetIndicatorOff()
	{
		LED_Off.SetActive(true);
		LED_Red.SetActive(false);
		LED_Blue.SetActive(false);
		LED_Yellow.SetActive(false);
		LED_White.SetActive(false);
	}

	private void SetIndicatorColor(BombGame.BigButtonLEDColor color)
	{
		IndicatorColor = color;
		LED_Off.SetActive(false);
		LED_Red.SetActive(false);
		LED_Blue.SetActive(false);
		LED_Yellow.SetActive(false);
		LED_White.SetActive(false);
		// All LEDs are switched off first so that only one is lit; a colour with no case leaves
		// them all off.
		switch (color)
		{
		case BombGame.BigButtonLEDColor.Red:
			LED_Red.SetActive(true);
			break;
		case BombGame.BigButtonLEDColor.Blue:
			LED_Blue.SetActive(true);
			break;
		case BombGame.BigButtonLEDColor.Yellow:
			LED_Yellow.SetActive(true);
			break;
		case BombGame.BigButtonLEDColor.White:
			LED_White.SetActive(true);
			break;
		}
	}

	private void HandleRelease(float duration)
	{
		// The rule set alone decides between pass and strike.
		if (RuleManager.Instance.ButtonRuleSet.ButtonReleased(this))
		{
			HandlePass();
		}
		else
		{
			HandleStrike(InteractionTypeEnum.BigButton);
		}
	}
}
