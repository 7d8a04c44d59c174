using System;
using System.Collections.Generic;

/// <summary>
/// Mod-kit recipe of a mission's bomb, copied into the game's GeneratorSetting.
/// </summary>
[Serializable]
public class KMGeneratorSetting
{
	public float TimeLimit = 300f;
	public int NumStrikes = 3;
	public int TimeBeforeNeedyActivation = 90;
	public bool FrontFaceOnly;
	public List<KMComponentPool> ComponentPools = new List<KMComponentPool>();
}
