using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// Proxy class for KMNeedyModule: a needy module whose prefab key and name come from the mod. The
/// mod is told when the needy timer starts and runs out, and reports passes and strikes.
/// </summary>
public class ModNeedyComponent : NeedyComponent
{
	/// <summary>
	/// Called on the prefab when its bundle loads, so every copy is a mod needy component.
	/// </summary>
	public void OnLoadFromBundle()
	{
		ComponentType = ComponentTypeEnum.NeedyMod;
	}

	protected override void Awake()
	{
		base.Awake();
		// The module's buttons become Selectables laid out as the mod's KMSelectables are.
		foreach (KMSelectable selectable in GetComponentsInChildren<KMSelectable>())
		{
			selectable.GetComponent<ModSelectable>().CopySettingsFromProxy();
		}
		KMNeedyModule module = GetComponent<KMNeedyModule>();
		module.OnPass = delegate
		{
			HandlePass();
			OnSolved();
		};
		module.OnStrike = delegate { HandleStrike(InteractionTypeEnum.Needy); };
	}

	protected override void ResetAndStart()
	{
		base.ResetAndStart();
		if (state == NeedyStateEnum.Running && GetComponent<KMNeedyModule>().OnNeedyActivation != null)
		{
			GetComponent<KMNeedyModule>().OnNeedyActivation();
		}
	}

	protected override void OnTimerExpired()
	{
		if (GetComponent<KMNeedyModule>().OnTimerExpired != null)
		{
			GetComponent<KMNeedyModule>().OnTimerExpired();
		}
		base.OnTimerExpired();
	}

	public string GetModComponentType()
	{
		return GetComponent<KMNeedyModule>().ModuleType;
	}

	public override string GetModuleDisplayName()
	{
		return GetComponent<KMNeedyModule>().ModuleDisplayName;
	}
}
