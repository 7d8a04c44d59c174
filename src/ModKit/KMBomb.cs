using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod-kit root of a mod's bomb case; ModBomb and BombGenerator read it.
/// </summary>
public class KMBomb : MonoBehaviour
{
	public List<KMBombFace> Faces = new List<KMBombFace>();
	public List<GameObject> WidgetAreas = new List<GameObject>();
	public Transform visualTransform;
	public bool IsHoldable = true;
	public float Scale = 1.0f;
}
