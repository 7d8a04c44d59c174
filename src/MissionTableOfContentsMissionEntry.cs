/*
 * Builds one mission row of a table of contents, which can be stamped or locked. Setup writes the
 * "section.subsection" label and entry text. It covers a locked entry with one redacted strip per
 * rendered line and may show a check stamp with a random tilt. It also sizes the highlight to the
 * line count. UpdateState re-runs Setup with the stored values. Selecting an unlocked row opens
 * its tutorial or mission detail through BombBinder, which must be set first.
 */
using Assets.Scripts;
using Assets.Scripts.Missions;
using System;
using UnityEngine;

public class MissionTableOfContentsMissionEntry : MissionTableOfContentsEntry
{
	/// <summary>
	/// Static, so every entry shares one counter and successive strips cycle through variants. It
	/// wraps at the first strip's variant count.
	/// </summary>
	protected static int currentRedactedMaterial;

	public GameObject CheckStamp;

	public RedactedStrip[] RedactedStrips;

	public TMPro.TextMeshPro SubsectionText;

	public TMPro.TextMeshPro EntryText;

	public string MissionID;

	public float BaseHeight;

	public Transform HighlightScale;

	public float[] HighlightYScales;

	public float MinCheckRotation;

	public float MaxCheckRotation;

	[HideInInspector]
	public BombBinder BombBinder;

	protected int section;

	protected int subSection;

	public bool IsUnlocked { get; protected set; }

	public virtual void Awake()
	{
		this.Selectable = base.GetComponent<Selectable>();
		this.Selectable.OnInteract += this.OnSelect;
	}

	public void UpdateState(bool isStamped)
	{
		// Setup multiplies onto the stamp's current rotation, so each stamped call adds another
		// random tilt.
		this.Setup(this.section, this.subSection, this.EntryText.text, this.MissionID, this.IsUnlocked, isStamped);
	}

	public void Setup(int section, int subSection, string text, string missionID, bool isUnlocked, bool isStamped)
	{
		// The demo setting overrides any stamp request.
		if (Assets.Scripts.DemoManager.Instance.Settings.HideProgressionStamps)
		{
			isStamped = false;
		}
		this.SubsectionText.text = string.Format("{0}.{1}", section, subSection);
		this.EntryText.text = text;
		this.MissionID = missionID;
		this.IsUnlocked = isUnlocked;
		this.section = section;
		this.subSection = subSection;
		// This refreshes textInfo.lineCount for the new text. The strip count, the highlight and
		// GetHeight all read it.
		this.EntryText.ForceMeshUpdate();
		for (int i = 0; i < this.RedactedStrips.Length; i++)
		{
			this.RedactedStrips[i].gameObject.SetActive(false);
		}
		if (!isUnlocked)
		{
			// With 3 lines and 2 strips, 2 are shown. With 0 lines, 1 is still shown.
			int stripCount = Mathf.Clamp(this.EntryText.textInfo.lineCount, 1, this.RedactedStrips.Length);
			for (int j = 0; j < stripCount; j++)
			{
				this.RedactedStrips[j].gameObject.SetActive(true);
				this.ShowRedacted(this.RedactedStrips[j], this.GetNextRedacted());
			}
			this.EntryText.gameObject.SetActive(false);
		}
		this.CheckStamp.gameObject.SetActive(isStamped);
		if (isStamped)
		{
			this.CheckStamp.transform.localRotation *= Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(this.MinCheckRotation, this.MaxCheckRotation));
		}
		// One line maps to index 0 and two lines to index 1, capped at the last scale.
		int highlightIndex = Mathf.Clamp(this.EntryText.textInfo.lineCount - 1, 0, this.HighlightYScales.Length - 1);
		Vector3 localScale = this.HighlightScale.transform.localScale;
		localScale.y = this.HighlightYScales[highlightIndex];
		this.HighlightScale.transform.localScale = localScale;
	}

	public override float GetHeight()
	{
		// Each line past the first adds 0.013, so 3 lines give BaseHeight + 0.026.
		return this.BaseHeight + (this.EntryText.textInfo.lineCount - 1) * 0.013f;
	}

	public override bool IsSelectable()
	{
		return this.IsUnlocked;
	}

	protected bool OnSelect()
	{
		Mission mission = MissionManager.Instance.GetMission(this.MissionID);
		if (this.IsUnlocked && mission != null)
		{
			if (mission.IsTutorial)
			{
				this.BombBinder.ShowTutorialDetail(this.MissionID, this.Selectable);
			}
			else
			{
				this.BombBinder.ShowMissionDetail(this.MissionID, this.Selectable);
			}
		}
		// It returns false whether or not a detail was shown.
		return false;
	}

	protected int GetNextRedacted()
	{
		// The increment comes first, so with 3 variants the calls return 1, 2, 0, 1 and so on.
		if (++currentRedactedMaterial >= this.RedactedStrips[0].Strips.Length)
		{
			currentRedactedMaterial = 0;
		}
		return currentRedactedMaterial;
	}

	protected void ShowRedacted(RedactedStrip strip, int index)
	{
		for (int i = 0; i < strip.Strips.Length; i++)
		{
			strip.Strips[i].SetActive(i == index);
		}
	}
}
