using System;

/// <summary>
/// The button module of the controls tutorial: a press and release only reports the release.
/// Nothing strikes or passes.
/// </summary>
public class TutorialButtonComponent : BombComponent, PressableButton.IParent
{
	public PressableButton button;

	public event Action OnReleaseAction;

	protected override void Start()
	{
		base.Start();
		button.parentComponent = this;
	}

	public void OnHold()
	{
		KTInputManager.Instance.AddInteractionPunch(transform.position, 0.5f);
	}

	public void OnRelease()
	{
		if (OnReleaseAction != null)
		{
			OnReleaseAction();
		}
	}
}
