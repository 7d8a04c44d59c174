using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// Proxy class for KMBombModule: a solvable module whose prefab key and name come from the mod,
/// and whose passes and strikes the mod reports.
/// </summary>
public class ModBombComponent : BombComponent
{
	/// <summary>
	/// Called on the prefab when its bundle loads, so every copy is a mod component.
	/// </summary>
	public void OnLoadFromBundle()
	{
		ComponentType = ComponentTypeEnum.Mod;
	}

	protected override void Awake()
	{
		base.Awake();
		// The module's buttons become Selectables laid out as the mod's KMSelectables are.
		foreach (KMSelectable selectable in GetComponentsInChildren<KMSelectable>())
		{
			selectable.GetComponent<ModSelectable>().CopySettingsFromProxy();
		}
		KMBombModule module = GetComponent<KMBombModule>();
		module.OnPass = HandlePass;
		module.OnStrike = delegate { HandleStrike(InteractionTypeEnum.Other); };
	}

	public override void Activate()
	{
		base.Activate();
		if (GetComponent<KMBombModule>().OnActivate != null)
		{
			GetComponent<KMBombModule>().OnActivate();
		}
	}

	public string GetModComponentType()
	{
		return GetComponent<KMBombModule>().ModuleType;
	}

	public override string GetModuleDisplayName()
	{
		return GetComponent<KMBombModule>().ModuleDisplayName;
	}
}
