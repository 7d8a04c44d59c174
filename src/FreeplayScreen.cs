/*
 * Shows help text and lights one LED for whichever freeplay control is highlighted, and setting
 * CurrentState redraws at once. The Start state, which is also the initial one, lists the player's
 * accessibility vetoes instead.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using TMPro;
using UnityEngine;
public class FreeplayScreen : MonoBehaviour {
	public enum State {
		Start,
        Time,
        Modules,
        Needy,
        Hardcore,
        ModsOnly
    }
	public TextMeshPro ScreenText;
    public LED TimeLED;
    public LED ModuleCountLED;
    public LED NeedyLED;
    public LED HardcoreLED;

	protected State currentState = State.Start;
	public State CurrentState {
		get {
			return currentState;
		}
		set {
			currentState = value;
			UpdateText();
		}
	}

	protected void Awake()
    {
        UpdateText();
    }

	protected void UpdateText() {
        // Turn off all LEDs
        TimeLED.SetState(false);
        ModuleCountLED.SetState(false);
        HardcoreLED.SetState(false);
        NeedyLED.SetState(false);
        
        // Each case lights at most one LED; ModsOnly and Start light none, since no LED field
        // exists for them.
        switch (currentState) {
            case State.Time:
                ScreenText.text = "TIME:\n\nTime before the\nbomb explodes";
                TimeLED.SetState(true);
                break;
            case State.Modules:
                ScreenText.text = "MODULES:\n\nNumber of modules\non the bomb";
                ModuleCountLED.SetState(true);
                break;
            case State.Needy:
                ScreenText.text = "NEEDY MODULES:\n\nNeedy modules\ncannot be disarmed,\nbut pose a\nrecurrent hazard";
                NeedyLED.SetState(true);
                break;
            case State.Hardcore:
                ScreenText.text = "HARDCORE MODE:\n\nFirst strike will\ntrigger explosion";
                HardcoreLED.SetState(true);
                break;
            case State.ModsOnly:
                ScreenText.text = "MODS ONLY:\n\nOnly modded modules\nwill appear on bomb";
                break;
            case State.Start:
            default:
                // An empty veto list leaves the screen blank.
                ScreenText.text = this.GetVetosString();
                break;
        }
	}

	protected string GetVetosString() 
	{
		string vetoString = string.Empty;
		// Names are appended one per line through MissionUtil.ModuleNameMapping; QuickDraw entries
		// are skipped, so a list holding only unset vetoes yields an empty string.
		foreach (ComponentTypeEnum veto in PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto)
		{
			// We don't have a "Quickdraw" module since we use it's ComponentTypeEnum value to represent an unset Veto
			if (veto != ComponentTypeEnum.QuickDraw)
			{
				vetoString = vetoString + MissionUtil.ModuleNameMapping[veto] + "\n";
			}
		}

		if (vetoString != string.Empty)
		{
			return "ACCESSIBILITY VETOS:\n\n" + vetoString;
		}
		else
		{
			return string.Empty;
		}
	}
}
