using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod-kit face of a bomb case: where modules and the timer may go, and their backings.
/// </summary>
public class KMBombFace : MonoBehaviour
{
	public List<Transform> Anchors = new List<Transform>();
	public List<Transform> TimerAnchors = new List<Transform>();
	public List<KMModuleBacking> Backings = new List<KMModuleBacking>();
}
