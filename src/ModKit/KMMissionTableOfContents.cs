using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod-kit table of contents: sections listing the mod's mission IDs.
/// </summary>
public class KMMissionTableOfContents : ScriptableObject
{
	[Serializable]
	public class Section
	{
		public string Title;
		public List<string> MissionIDs = new List<string>();
	}

	public string Title;
	public List<Section> Sections = new List<Section>();
}
