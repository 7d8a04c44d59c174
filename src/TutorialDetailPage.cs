/*
 * Detail page for tutorial missions. It shows the tutorial's title and description plus a photo
 * material chosen for the current platform. On start it stores the TOC index and page, then enters
 * the matching unlock state. Null or non-tutorial missions reset the text to a not-found title.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;
using UnityEngine;

public class TutorialDetailPage : DetailPage
{
	public Material DefaultPhotoMaterial;

	public GameObject Photo;

	public override void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage)
	{
		currentMission = mission;
		currentTOCIndex = curToCIndex;
		currentTOCPage = curTOCPage;
		if (currentMission != null)
		{
			if (currentMission.IsTutorial)
			{
				TextTitle.Text = currentMission.DisplayName;
				TextDescription.text = currentMission.Description;
				Material material;
				// In VR the control type selects the Daydream or the general VR material;
				// otherwise the non-VR material is used. Each is loaded from the platform's
				// resource path.
				if (AbstractPlatformUtil.Instance.IsVRMode())
				{
					if (AbstractPlatformUtil.Instance.DefaultControlType() == ControlType.Daydream)
					{
						material = Resources.Load<Material>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + mission.PhotoMaterialDaydream);
					}
					else
					{
						material = Resources.Load<Material>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + mission.PhotoMaterialVR);
					}
				}
				else
				{
					material = Resources.Load<Material>(AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + mission.PhotoMaterialNonVR);
				}
				// A material that fails to load falls back to DefaultPhotoMaterial.
				if (material != null)
				{
					Photo.GetComponent<Renderer>().sharedMaterial = material;
				}
				else
				{
					Photo.GetComponent<Renderer>().sharedMaterial = DefaultPhotoMaterial;
				}
			}
			else
			{
				logger.Warn("Tried to show a non-tutorial with the tutorial detail page. Use the mission detail page instead.");
				ResetText();
			}
		}
		else
		{
			ResetText();
		}
		// Runs for every mission, including null and non-tutorial ones.
		SetupSelectable(parent);
	}

	protected override void ResetText()
	{
		base.ResetText();
		// Replaces the title that the base reset just set.
		TextTitle.Text = "<TUTORIAL NOT FOUND>";
	}

	protected override bool StartMission()
	{
		if (currentMission != null)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", base.transform);
			KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position);
			// Stored in SetupState before the scene change, even when the mission turns out not to
			// be a tutorial.
			SetupState.LastBombBinderTOCIndex = currentTOCIndex;
			SetupState.LastBombBinderTOCPage = currentTOCPage;
			if (!currentMission.IsTutorial)
			{
				logger.Warn("Tried to launch a non-tutorial from the tutorial page. Use the mission detail page instead.");
			}
			if (currentMission != null && currentMission.IsTutorial)
			{
				// Only the GameOverview and Controls tutorial types change state; other types do
				// nothing.
				switch (currentMission.TutorialType)
				{
				case TutorialTypeEnum.GameOverview:
					SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.GameOverview);
					break;
				case TutorialTypeEnum.Controls:
					SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.Controls);
					break;
				}
			}
		}
		else
		{
			logger.Warn("Mission is null, cannot start!");
		}
		return false;
	}
}
