using UnityEngine;

/// <summary>
/// Mod-kit navigation node: its children, row length and highlight, and the mod's handler of a press.
/// ModSelectable copies them into the game's Selectable.
/// </summary>
public class KMSelectable : MonoBehaviour
{
	public delegate bool OnInteractHandler();

	public KMSelectable[] Children = new KMSelectable[0];
	public int ChildRowLength = 1;
	public KMHighlightable Highlight;

	public OnInteractHandler OnInteract;
}
