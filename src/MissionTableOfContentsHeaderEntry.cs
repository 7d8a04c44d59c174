/*
 * A header row in the table of contents. It has a fixed height, is never selectable, and leaves
 * Selectable unset.
 */
using UnityEngine;

public class MissionTableOfContentsHeaderEntry : MissionTableOfContentsEntry
{
    public TMPro.TextMeshPro HeaderText;

    public float BaseHeight;

    public void Setup(string text)
    {
        HeaderText.text = text;
    }

    public override float GetHeight()
    {
        return BaseHeight;
    }

    public override bool IsSelectable()
    {
        return false;
    }
}
