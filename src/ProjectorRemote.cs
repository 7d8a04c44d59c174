using UnityEngine;

// The remote control for the projector.
public class ProjectorRemote : InteractiveObject
{
    public Selectable NextButton;
    public SlideProjector Projector;
	// Used to show "Change selection now" needed.
	[HideInInspector]
	public bool ShowChangeSelectionNext;
	// Used to add delay before showing new overlay text.
	[HideInInspector]
	public bool DelayOverlay;
    
    /// <summary>
    /// Selecting the remote shows the prompt, interacting with it starts the show, and cancelling
    /// from any of its child buttons ends the show.
    /// </summary>
    private void Awake()
    {
        Selectable remoteSelectable = GetComponent<Selectable>();
        remoteSelectable.OnSelect += ShowOverlay;
        remoteSelectable.OnDeselect += HideOverlay;
        remoteSelectable.OnInteract += StartShow;
		foreach( Selectable child in remoteSelectable.Children )
		{
        	child.OnCancel += EndShow;
		}
        
        NextButton.OnInteract += Next;
        
        // This hook is optional. Without an InteractiveObject on the next button, left and right
        // input never reaches Previous or the next button.
        if (NextButton.GetComponent<InteractiveObject>() != null)
        {
            NextButton.GetComponent<InteractiveObject>().OnHandleDirection += OnButtonDirection;
        }
    }
	
	private void Start()
	{
        Selectable remoteSelectable = GetComponent<Selectable>();
		// Every time the player interacts with another remote button, hide the change selection overlay.
		foreach( Selectable sel in remoteSelectable.Parent.Children )
		{
			if( sel != null && sel != remoteSelectable )
			{
				sel.OnInteract += HideChangeSelOverlay;
			}
		}
	}
    
    protected void ShowOverlay()
    {
		// ChangeSelection is sticky: selecting or deselecting never replaces it, and only
		// HideChangeSelOverlay clears it.
		if( Projector.ControlsOverlay.State != ProjectorControlsOverlay.OverlayState.ChangeSelection )
		{
			ProjectorControlsOverlay.OverlayState state = ProjectorControlsOverlay.OverlayState.SelectToStart;
			if( ShowChangeSelectionNext )
			{
				state = ProjectorControlsOverlay.OverlayState.ChangeSelection;
			}
			else if( DelayOverlay )
			{
				state = ProjectorControlsOverlay.OverlayState.SelectToStartExtraDelay;
			}
			// Both flags are one-shot. They shape only the next select and are cleared here even
			// if unused. If both are set, ChangeSelection wins.
			ShowChangeSelectionNext = false;
			DelayOverlay = false;
        	Projector.ControlsOverlay.State = state;
		}
    }
    
    protected void HideOverlay(Selectable newSelectable)
    {
		// Don't hide the text if we are switching between remote buttons.
		if( newSelectable != null && newSelectable.Parent == GetComponent<Selectable>() )
		{
			return;
		}
		
		if( Projector.ControlsOverlay.State != ProjectorControlsOverlay.OverlayState.ChangeSelection )
		{
        	Projector.ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.None;
		}
    }
	
	protected bool HideChangeSelOverlay()
	{
		// This needs to run on interact instead of deselect because that is when Next() is determined to be successful.
		if( Projector.ControlsOverlay.State == ProjectorControlsOverlay.OverlayState.ChangeSelection )
		{
        	Projector.ControlsOverlay.State = ProjectorControlsOverlay.OverlayState.None;
		}
		return true;
	}
    
    protected bool StartShow()
    {
        Projector.TurnOn();
        return true;
    }
    
    protected bool EndShow()
    {
		// Set before turning off so that the next select of the remote uses the start prompt with
		// extra delay.
		DelayOverlay = true;
        Projector.TurnOff();
        return true;
    }
    
    protected bool Previous()
    {
        Projector.Previous();
        return true;
    }
    
    protected bool Next()
    {
        Projector.Next();
        return true;
    }
    
    
    protected bool OnButtonDirection(InteractiveObject obj, BombGame.Direction direction)
    {
        // Handle the given direction by calling the current handler
        HandleDirection(direction);
        
        // Right goes through the button's HandleInteract so that every OnInteract subscriber runs,
        // including Next and the sibling prompt hiding. Left calls Previous directly.
        switch(direction)
        {
            case BombGame.Direction.Left:
            Previous();
            break;
            
            case BombGame.Direction.Right:
            NextButton.HandleInteract();
            break;
            
            case BombGame.Direction.None:
            break;
        }
        
        // Return true, to play click sound.
        return true;
    }
}
