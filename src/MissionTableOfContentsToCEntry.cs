/*
 * Shows an entry that links to another table of contents. Setup writes the "section.subsection"
 * label and the text, then forces a text mesh update so the line count is current. It uses that
 * count to choose the highlight height, and GetHeight uses it to grow the entry for page layout.
 * Selecting the entry asks the page manager, through Parent, to show the linked list.
 */
using UnityEngine;
using Assets.Scripts.BombBinder;

public class MissionTableOfContentsToCEntry : MissionTableOfContentsEntry
{

	public TMPro.TextMeshPro SubsectionText; //Top strip for displaying the number above the entry
	public TMPro.TextMeshPro EntryText; //Direct reference to the child's Text component so we can modify things like its content and color
	public string ToCID;

	public float BaseHeight;
	public Transform HighlightScale;
	public float[] HighlightYScales;

	[HideInInspector]
	public MissionTableOfContentsPage Parent;

	protected int section;
	protected int subSection;

	public virtual void Awake()
	{
		Selectable = GetComponent<Selectable>();
		Selectable.OnInteract += OnSelect;
	}

	public void UpdateState()
	{
		// Re-runs Setup with the stored numbers and current text, which refreshes the highlight
		// scale.
		Setup(section, subSection, EntryText.text, ToCID);
	}

	public void Setup(int section, int subSection, string text, string tocID)
	{
		SubsectionText.text = string.Format("{0}.{1}", section, subSection);
		EntryText.text = text;
		ToCID = tocID;
		this.section = section;
		this.subSection = subSection;
		
		EntryText.ForceMeshUpdate();
		// The line count is clamped into the array. With 3 lines and two scales, index 1 is used.
		int yIndex = Mathf.Clamp(EntryText.textInfo.lineCount - 1, 0, HighlightYScales.Length - 1);
		Vector3 temp = HighlightScale.transform.localScale;
		temp.y = HighlightYScales[yIndex];
		HighlightScale.transform.localScale = temp;
	}

	public override float GetHeight()
	{
		float height = BaseHeight;
		float HEIGHT_EXTRA_PER_LINE = 0.013f;
		// Example: a BaseHeight of 0.05 with 3 lines gives 0.05 + 2 × 0.013 = 0.076.
		height += (EntryText.textInfo.lineCount-1)*HEIGHT_EXTRA_PER_LINE;
		return height;
	}
	
	public override bool IsSelectable()
	{
		return true;
	}

	protected bool OnSelect()
	{
		Parent.PageManager.ShowToC(ToCID);
		return true;
	}
}
