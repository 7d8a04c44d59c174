/*
 * An asset that ties a mission and seed to the objects to track and their recorded pose tracks.
 */
using System;
using Assets.Scripts.DemoRecorder;
using Assets.Scripts.Missions;
using UnityEngine;

public class DemoProject : ScriptableObject
{
	public Mission Mission;

	public int Seed;

	public Target[] Targets;

	public DemoRecorderData[] Data;

	[Serializable]
	public struct Target
	{
		public DemoRecorderData.DataTypeEnum DataType;
		public string ObjectName;
	}

	/// <summary>
	/// Gets the highest number of ticks among all data points.
	/// </summary>
	public int GetNumTicks()
	{
		int numTicks = 0;

		if (Data != null)
		{
			foreach (DemoRecorderData recorderData in Data)
			{
				if (recorderData.Ticks.Count > numTicks)
				{
					numTicks = recorderData.Ticks.Count;
				}
			}
		}

		return numTicks;
	}

}
