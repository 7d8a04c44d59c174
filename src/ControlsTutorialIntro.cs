/*
 * Tutorial intro screen whose first button plays the press sound and swaps it for the controls
 * tutorial screen; as in the other menu screens, selection roots input at this Selectable.
 */
using DarkTonic.MasterAudio;

public class ControlsTutorialIntro : MenuScreen
{
	protected override void Awake()
	{
		base.Awake();
		Selectable thisSelectable = GetComponent<Selectable>();
		thisSelectable.Children[0].OnInteract += delegate
		{
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);
			Next();
			return false;
		};
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	public override void ReleaseSelection()
	{
		base.ReleaseSelection();
		KTInputManager.Instance.RootSelectable = null;
	}

	protected void Next()
	{
		// Swap transition with no completion callback.
		MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialScreen, MenuManager.TransitionType.Swap, null);
	}
}
