/*
 * Copies the sibling KMHighlightable's scale and outline before the base Highlightable's Awake
 * runs.
 */
using UnityEngine;

public class ModHighlightable : Highlightable
{
	protected override void Awake()
	{
        var highlightable = base.GetComponent<KMHighlightable>();
        HighlightScale = highlightable.HighlightScale;
        OutlineAmount = highlightable.OutlineAmount;
        base.Awake();
	}
}
