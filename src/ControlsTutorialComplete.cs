/*
 * Final tutorial screen: its first button records the controls tutorial as completed and its
 * mission as beaten, then leaves through the unlock state's exit transition.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using DarkTonic.MasterAudio;

public class ControlsTutorialComplete : MenuScreen
{
	protected override void Awake()
	{
		base.Awake();
		Selectable thisSelectable = GetComponent<Selectable>();
		thisSelectable.Children[0].OnInteract += delegate
		{
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);
			Finish();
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

	protected void Finish()
	{
		// Selection is released first, so the input root no longer points at this screen while
		// progress is recorded and the scene exits.
		ReleaseSelection();
		ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
		ProgressionManager.Instance.RecordBeatMission(MissionManager.CONTROLS_TUTORIAL_MISSION_ID);
		SceneManager.Instance.UnlockState.ExitTransition();
	}
}
