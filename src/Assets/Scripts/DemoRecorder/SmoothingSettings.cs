using System;

namespace Assets.Scripts.DemoRecorder
{
	/// <summary>
	/// How playback eases toward the recorded poses; with smoothing off the poses are written as
	/// they are.
	/// </summary>
	[Serializable]
	public struct SmoothingSettings
	{
		public bool SmoothingEnabled;

		/// <summary>
		/// Seconds SmoothDamp takes to reach the target position.
		/// </summary>
		public float SmoothingTime;

		/// <summary>
		/// Rate of the rotation slerp; times the frame time it gives the fraction turned per frame.
		/// </summary>
		public float SlerpAmount;
	}
}
