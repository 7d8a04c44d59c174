using UnityEngine;

/// <summary>
/// Mod-kit mission asset; ModMission is configured from it.
/// </summary>
public class KMMission : ScriptableObject
{
	public string ID;
	public string DisplayName;
	public string Description;
	public bool PacingEventsEnabled;
	public KMGeneratorSetting GeneratorSetting = new KMGeneratorSetting();
}
