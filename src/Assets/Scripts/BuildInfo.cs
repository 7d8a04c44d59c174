/*
 * Holds a build version string, defaulting to a placeholder when no value is loaded.
 */
using System;

namespace Assets.Scripts
{
	[Serializable]
	public class BuildInfo
	{
		public string Version = "Not Available";
	}
}
