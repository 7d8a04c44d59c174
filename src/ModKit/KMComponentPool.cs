using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;

/// <summary>
/// Mod-kit module pool of a mission. It uses the game's own enums, so ModMission stores them as they
/// are.
/// </summary>
[Serializable]
public class KMComponentPool
{
	public int Count = 1;
	public List<ComponentTypeEnum> ComponentTypes = new List<ComponentTypeEnum>();
	public List<string> ModTypes = new List<string>();
	public SpecialComponentTypeEnum SpecialComponentType = SpecialComponentTypeEnum.None;
	public ComponentPool.ComponentSource AllowedSources = ComponentPool.ComponentSource.Base;
}
