/*
 * Sets up and judges a four-button symbol keypad. Awake asks the keypad rule set for a list index
 * and four symbols, then labels each button and gives it the matching texture. Presses arrive
 * through ButtonDown, which lets the rule set decide whether the button is acceptable. A wrong
 * press strikes, and the module is solved once every button is latched. pListIndex ties setup and
 * judging to the same rule list.
 */
using UnityEngine;
using log4net;
using Assets.Scripts;
using Assets.Scripts.Rules;

public class KeypadComponent : BombComponent, IButtonParent
{
	protected static ILog logger = LogManager.GetLogger(typeof(KeypadComponent));
    public KeypadButton[] buttons;
    public Texture[] SymbolTextures;
    public Color SymbolColor = Color.white;
    private int pListIndex;

    protected override void Awake()
    {
        base.Awake();
        ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Keypad;

        pListIndex = RuleManager.Instance.KeypadRuleSet.GetPListIndex();
        var randomSymbols = RuleManager.Instance.KeypadRuleSet.GetSymbols(pListIndex, 4);

        for (int i = 0; i < buttons.Length; i++)
        {
            var currentButton = buttons[i];
            currentButton.SetText(randomSymbols[i]);
            // SymbolTextures must follow the ordering of SymbolPool.Symbols, because the symbol's
            // position there picks the texture.
            var texId = SymbolPool.Symbols.IndexOf(randomSymbols[i]);
            currentButton.SymbolImage.GetComponent<Renderer>().material.mainTexture = SymbolTextures[texId];

            // Reading material gives this renderer its own material copy, which is registered with
            // InstanceDestroyer together with its object.
            InstanceDestroyer.AddObjectToDestroy(currentButton.SymbolImage.gameObject, currentButton.SymbolImage.GetComponent<Renderer>().material);
            currentButton.ParentComponent = this;
            currentButton.ButtonIndex = i;
        }

        logger.InfoFormat("Symbols selected: \"{0}\", \"{1}\", \"{2}\", \"{3}\"",
            buttons[0].Text.text,
            buttons[1].Text.text,
            buttons[2].Text.text,
            buttons[3].Text.text
            ); 
    }

    public override void BatchComplete()
    {
        base.BatchComplete();
        buttons[0].SymbolImage.GetComponent<Renderer>().sharedMaterial.color = SymbolColor;
    }

	// BUTTON CODE
	public bool ButtonDown(int index)
    {
        // Latched buttons are already accepted, so pressing one again neither strikes nor counts
        // again.
        KeypadButton button = buttons[index];
		if(button.IsStayingDown)
		{
			return false;
		}

		// fire event
		if (Events.BombComponentEvents.OnKeypadButtonPushed != null)
		{
			Events.BombComponentEvents.OnKeypadButtonPushed(this, button);
		}

		// The rule set receives every button so it can inspect which ones are already latched.
		bool pressed = RuleManager.Instance.KeypadRuleSet.ButtonPushed(pListIndex, index, buttons);
        
        if (!pressed)
		{
			HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
			return false;
		}
			
		int pressedCount = 0;
		for( int i = 0; i < buttons.Length; i++ )
		{
			if( buttons[i].IsStayingDown )
				pressedCount++;
		}

		// KeypadButton sets IsStayingDown only after this method returns true, so the current
		// button is not counted yet. With four buttons, three already down means this press
		// completes the set.
		if(pressedCount == buttons.Length-1 )
		{
			HandlePass();
		}
			
		return true;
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
