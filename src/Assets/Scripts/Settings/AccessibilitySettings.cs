/*
 * Holds a serializable three-slot array of component types and formats it as comma-separated text.
 */
using System;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

namespace Assets.Scripts.Settings
{
	[Serializable]
	public class AccessibilitySettings
	{
		public ComponentTypeEnum[] AccessibilityVeto = new ComponentTypeEnum[3];

		public override string ToString()
		{
			// Returns the literal text null instead of letting Select throw on a missing array.
			if (AccessibilityVeto == null) return "null";
			return string.Join(", ", AccessibilityVeto.Select(x => x.ToString()).ToArray());
		}
	}
}
