using System;
using UnityEngine;

namespace Assets.Scripts.DemoRecorder
{
	/// <summary>
	/// The world pose of a recorded object at one tick.
	/// </summary>
	[Serializable]
	public struct TransformTick
	{
		public Vector3 Position;
		public Quaternion Rotation;
	}
}
