using Assets.Scripts.Missions;

namespace Assets.Scripts.Records
{
	// A record related to a strike caused by a game module.
	public class StrikeSource
	{
		// The type of the component that caused the strike.
		public ComponentTypeEnum ComponentType;
		// The name of the component that caused the strike.
		public string ComponentName;
		public InteractionTypeEnum InteractionType;
		// The time in bomb time that the strike occurred.
		public float Time;
		
		public StrikeSource() { }
		
		/// <summary>
		/// Mod types use the stored name and built-in types use the shared mapping. Unmapped types
		/// return null.
		/// </summary>
		public string GetComponentName()
		{
			if(ComponentType == ComponentTypeEnum.Mod || ComponentType == ComponentTypeEnum.NeedyMod)
			{
				return ComponentName;
			}
			else if(MissionUtil.ModuleNameMapping.ContainsKey(ComponentType))
			{
				return MissionUtil.ModuleNameMapping[ComponentType];
			}

			return null;
		}
	}

}
