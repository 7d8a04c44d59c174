using System;
using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// Count modules drawn from the listed base types, mod types and special group.
	/// </summary>
	[Serializable]
	public class ComponentPool
	{
		[Flags]
		public enum ComponentSource
		{
			Base = 1,
			Mods = 2
		}

		public int Count = 1;
		public List<ComponentTypeEnum> ComponentTypes = new List<ComponentTypeEnum>();
		public List<string> ModTypes = new List<string>();
		public SpecialComponentTypeEnum SpecialComponentType = SpecialComponentTypeEnum.None;
		public ComponentSource AllowedSources = ComponentSource.Base;

		/// <summary>
		/// Types left out of the special group, e.g. the player's accessibility vetoes.
		/// </summary>
		public List<ComponentTypeEnum> AllSolvableVetoComponentTypes = new List<ComponentTypeEnum>();

		/// <summary>
		/// A fresh list each call, so callers may remove names from it: the base type names, then the
		/// mod types, then the special group's names minus the vetoes.
		/// </summary>
		public List<string> GetComponentTypeNames()
		{
			List<string> names = ComponentTypes.ConvertAll(type => type.ToString());
			names.AddRange(ModTypes);

			if (SpecialComponentType != SpecialComponentTypeEnum.None)
			{
				foreach (string name in MissionUtil.GetSpecialComponentList(SpecialComponentType, AllowedSources))
				{
					if (!AllSolvableVetoComponentTypes.Exists(veto => veto.ToString() == name))
					{
						names.Add(name);
					}
				}
			}

			return names;
		}

		public override string ToString()
		{
			return string.Format("Count: {0} Types: [{1}] ModTypes: [{2}] Special: {3} Sources: {4}", Count,
				string.Join(", ", ComponentTypes.ConvertAll(type => type.ToString()).ToArray()), string.Join(", ", ModTypes.ToArray()), SpecialComponentType, AllowedSources);
		}
	}
}
