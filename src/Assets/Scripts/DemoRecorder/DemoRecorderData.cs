/*
 * Holds one recorded pose track: the data kind, its starting tick and one transform per tick.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.DemoRecorder
{
	public class DemoRecorderData : ScriptableObject
	{
		public enum DataTypeEnum
		{
			HMD,
		}

		public DataTypeEnum DataType;

		public int InitialTick;
		public List<TransformTick> Ticks = new List<TransformTick>();
	}
}
