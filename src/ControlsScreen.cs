/*
 * Menu screen whose first button and the Action2 input both pop it off the menu stack. While it is
 * selected, it makes its own Selectable the input root and selects that root's default.
 */
using DarkTonic.MasterAudio;

public class ControlsScreen : MenuScreen
{
	protected override void Awake()
	{
		base.Awake();
		SetupButtons(GetComponent<Selectable>());
	}

	protected void SetupButtons(Selectable buttonParent)
	{
		// Children[0] must exist when Awake runs, or this subscription fails.
		buttonParent.Children[0].OnInteract += delegate
		{
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);
			Back();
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

	protected override void Update()
	{
		base.Update();
		if (selectionActive && KTInputManager.CurrentDevice.Action2.WasPressed)
		{
			Back();
		}
	}

	protected void Back()
	{
		MenuManager.Instance.PopScreen();
	}
}
