using System;
using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The recipe a bomb is generated from: time, strikes, needy delay, faces and the pools the
	/// modules are drawn from.
	/// </summary>
	[Serializable]
	public class GeneratorSetting
	{
		public float TimeLimit = 300f;
		public int NumStrikes = 3;
		public int TimeBeforeNeedyActivation = 90;
		public bool FrontFaceOnly;
		public List<ComponentPool> ComponentPools = new List<ComponentPool>();

		/// <summary>
		/// The number of modules the pools ask for, the timer not included.
		/// </summary>
		public int GetComponentCount()
		{
			int count = 0;
			foreach (ComponentPool pool in ComponentPools)
			{
				count += pool.Count;
			}
			return count;
		}

		public override string ToString()
		{
			return string.Format("TimeLimit: {0} NumStrikes: {1} TimeBeforeNeedyActivation: {2} FrontFaceOnly: {3} Components: {4} Pools: [{5}]",
				TimeLimit, NumStrikes, TimeBeforeNeedyActivation, FrontFaceOnly, GetComponentCount(), string.Join("; ", ComponentPools.ConvertAll(pool => pool.ToString()).ToArray()));
		}
	}
}
