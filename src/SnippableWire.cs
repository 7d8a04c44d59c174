/*
 * Models one bomb wire that can be cut. SetColor keeps the chosen colour's model and destroys the
 * other four. RefreshModel shows the intact or snipped mesh of that colour and points the
 * selectable's highlight at it. Interact cuts an interactive wire: setting Snipped tells the
 * parent its wire index and raises OnSnippedEvent, then the model refreshes and feedback plays.
 */
using System;
using UnityEngine;

public class SnippableWire : InteractiveObject
{
	public delegate void WireSnippedDel(SnippableWire wire);

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof (SnippableWire)); 

	public WireSnippedDel OnSnippedEvent;

	public bool Interactive = true;

	public GameObject WireBlack;
	public GameObject WireBlue;
	public GameObject WireRed;
	public GameObject WireWhite;
	public GameObject WireYellow;

	public GameObject WireSnippedBlack;
	public GameObject WireSnippedBlue;
	public GameObject WireSnippedRed;
	public GameObject WireSnippedWhite;
	public GameObject WireSnippedYellow;

	protected Selectable selectable;
	
	public IWireParent ParentComponent;
	public int WireIndex;
	
	protected bool snipped = false;
	protected BombGame.WireColor color = BombGame.WireColor.black;
	protected bool hasColorBeenSet = false;

	/// <summary>
	/// Setting the same value does nothing, and setting false never notifies anyone. The parent is
	/// told first and event subscribers second, each only on a false-to-true change.
	/// </summary>
	public bool Snipped
	{
		get { return snipped; }
		set {
			if(value != this.snipped) {
				this.snipped = value;
				if(this.snipped)
				{
					if (ParentComponent != null)
					{
						ParentComponent.WireSnipped(WireIndex);
					}
					
					if (this.OnSnippedEvent != null)
					{
						this.OnSnippedEvent(this);
					}
				}
			}
		}
	}

	public void SetRandomColor()
	{
		int numColors = 5;
		// Random.value can be exactly 1, which gives idx 5; it is stepped back to 4 so idx stays
		// in 0..4.
		int idx = (int) (UnityEngine.Random.value * numColors);
		if(idx == numColors)
			idx--;
		this.SetColor((BombGame.WireColor) idx);
	}
	
	public void SetColor(BombGame.WireColor newColor)
	{
		// The colour can be set only once, because the objects of the other colours are destroyed
		// below and cannot be restored.
		if (this.hasColorBeenSet)
		{
            logger.Error("Tried to set wire color, but color has already been set (and thus other colors have already been destroyed).");
		    return;
		}
        
		this.color = newColor;
		
		if(this.color != BombGame.WireColor.black)
		{
			// Each unused colour is removed by destroying the parent of its intact wire object, so
			// later code touches only the chosen colour's objects.
			Destroy(this.WireBlack.transform.parent.gameObject);
		}
		if(this.color != BombGame.WireColor.blue)
		{
			Destroy(this.WireBlue.transform.parent.gameObject);
		}
		if(this.color != BombGame.WireColor.red)
		{
			Destroy(this.WireRed.transform.parent.gameObject);
		}
		if(this.color != BombGame.WireColor.white)
		{
			Destroy(this.WireWhite.transform.parent.gameObject);
		}
		if(this.color != BombGame.WireColor.yellow)
		{
			Destroy(this.WireYellow.transform.parent.gameObject);
		}
		
		this.hasColorBeenSet = true;
		
		this.RefreshModel();
	}
	
	protected void RefreshModel()
	{
		this.selectable = GetComponent<Selectable>();

		// Each case shows the intact and snipped objects as opposites and moves the highlight to
		// whichever one is visible, so the selection outline follows the mesh on screen.
		switch(this.color) {
			case BombGame.WireColor.black:
				this.WireBlack.SetActive(!this.snipped);
				this.WireSnippedBlack.SetActive(this.snipped);
				if(this.snipped)
				{
					this.selectable.Highlight = this.WireSnippedBlack.GetComponent<Highlightable>();
				}
				else
				{
					this.selectable.Highlight = this.WireBlack.GetComponent<Highlightable>();
				}
				break;
			case BombGame.WireColor.blue:
				this.WireBlue.SetActive(!this.snipped);
                this.WireSnippedBlue.SetActive(this.snipped);
                if (this.snipped)
				{
					this.selectable.Highlight = this.WireSnippedBlue.GetComponent<Highlightable>();
				}
				else
				{
					this.selectable.Highlight = this.WireBlue.GetComponent<Highlightable>();
				}
                break;
			case BombGame.WireColor.red:
				this.WireRed.SetActive(!this.snipped);
                this.WireSnippedRed.SetActive(this.snipped);
                if (this.snipped)
				{
					this.selectable.Highlight = this.WireSnippedRed.GetComponent<Highlightable>();
				}
				else
				{
					this.selectable.Highlight = this.WireRed.GetComponent<Highlightable>();
				}
                break;
			case BombGame.WireColor.white:
				this.WireWhite.SetActive(!this.snipped);
                this.WireSnippedWhite.SetActive(this.snipped);
                if (this.snipped)
				{
					this.selectable.Highlight = this.WireSnippedWhite.GetComponent<Highlightable>();
				}
				else
				{
					this.selectable.Highlight = this.WireWhite.GetComponent<Highlightable>();
				}
                break;
			case BombGame.WireColor.yellow:
				this.WireYellow.SetActive(!this.snipped);
                this.WireSnippedYellow.SetActive(this.snipped);
                if (this.snipped)
				{
					this.selectable.Highlight = this.WireSnippedYellow.GetComponent<Highlightable>();
				}
				else
				{
					this.selectable.Highlight = this.WireYellow.GetComponent<Highlightable>();
				}
    			break;
		}
	}
	
	public BombGame.WireColor GetColor()
	{
		return color;
	}

	[ContextMenu("Snip")]
	public override void Interact()
	{
		base.Interact();

		// Feedback happens only on the cut itself; a non-interactive or already snipped wire gets
		// nothing beyond base.Interact.
		if (this.Interactive)
		{
			if (!this.Snipped)
			{
				// This is to remove the dotted outline immediately.
				this.GetComponent<Selectable>().Highlight.Off();

				// The old highlight is switched off before this, because RefreshModel replaces
				// Selectable.Highlight with the snipped mesh's highlight, and the interaction
				// highlight is then turned on for the new one.
				this.Snipped = true;
				this.RefreshModel();

				// Hacky way of showing the interaction highlight.
				this.GetComponent<Selectable>().Highlight.On(Highlightable.HighlightTypeEnum.Interaction);

				KTInputManager.Instance.AddInteractionPunch(this.transform.position, 1f, 0.75f, 0.3f);
				DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("snip", this.transform, 1f, default(float?));
			}
		}
	}
}
