using UnityEngine;

/// <summary>
/// Mod-kit highlight settings, copied by ModHighlightable.
/// </summary>
public class KMHighlightable : MonoBehaviour
{
	public Vector3 HighlightScale = Vector3.one;
	public float OutlineAmount = 0.01f;
}
