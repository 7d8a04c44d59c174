/*
 * Lays out one page of a binder's table of contents and wires it for controller navigation.
 * PopulatePage walks the sections from a given starting section and ID, stacking header and entry
 * prefabs downward under EntryParent until one falls below BottomMargin. It then reports through
 * out parameters where the following page must begin, or nulls when everything fit.
 * SetupSelectable must run after PopulatePage, because it builds the navigation grid from Entries
 * and from which page-turn buttons are active. The page-turn, cancel and lookup methods hand work
 * to the page manager or scan Entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.BombBinder;

public class MissionTableOfContentsPage : MonoBehaviour
{
	public MissionTableOfContentsHeaderEntry HeaderEntryPrefab;
	public MissionTableOfContentsMissionEntry MissionEntryPrefab;
	public MissionTableOfContentsToCEntry ToCEntryPrefab;
	
	public GameObject EntryParent;
	public float SectionPadding; //Extra space between sections
	public float BottomMargin; //After any entry with y position below this point, no more entries will be in this page.

	public GameObject ContinuedText;
	public GameObject NextButton;
	public GameObject PreviousButton;

	/// <summary>
	/// Holds only the entries that stayed on this page; an entry removed on overflow is never
	/// added.
	/// </summary>
	public List<MissionTableOfContentsEntry> Entries { get; protected set; }
	public Selectable Selectable { get; protected set; }

	public MissionTableOfContentsPageManager PageManager;

	/// <summary>
	/// PopulatePage adds to Entries, so Awake has to run before it.
	/// </summary>
	public virtual void Awake()
	{
		Entries = new List<MissionTableOfContentsEntry>();
		Selectable = GetComponent<Selectable>();
		Selectable.OnCancel += HandleCancel;

		NextButton.GetComponent<Selectable>().OnInteract += ShowNextPage;
		PreviousButton.GetComponent<Selectable>().OnInteract += ShowPreviousPage;
	}

	/// <summary>
	/// Each header and entry is placed at nextEntryPosition, then y is lowered by its height. The
	/// first entry whose bottom crosses BottomMargin is removed and returned as the next page's
	/// start.
	/// </summary>
	public void PopulatePage(TableOfContentsMetaData tocData, SectionMetaData startingSection, string startingMissionID, bool isMissionList, out SectionMetaData nextStartingSection, out string nextStartingMissionID)
	{
		bool started = false; //Have we encountered the part of these entries that was designated to start this page?
		bool midSectionForLastBatch = false; //If we've ran out of space and been forced onto a new page, is this page continuing to display entries from the same section as the previous?

		nextStartingSection = null;
		nextStartingMissionID = null;

		// Layout starts at EntryParent's local origin and grows toward negative y.
		Vector3 nextEntryPosition = Vector3.zero;
		
		foreach(SectionMetaData section in tocData.Sections)
		{
			// Stops scanning sections once an overflow has recorded where the next page starts.
			if(nextStartingMissionID != null || nextStartingMissionID != null) break;

			// Sections before the starting section are skipped.
			if(!started && section != startingSection)
				continue;

			started = true;
			MissionTableOfContentsHeaderEntry headerBar = Instantiate(HeaderEntryPrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsHeaderEntry;
			headerBar.transform.parent = EntryParent.transform;
			headerBar.transform.localPosition = nextEntryPosition;
			headerBar.transform.localRotation = Quaternion.identity;
			headerBar.transform.localScale = Vector3.one;
			// The header reads as continued when this page opens partway through a section. For
			// example, if the start is a section's third ID, its first ID differs, so the
			// "(con't)" form is used. Later sections on the same page get the normal title,
			// because midSectionForLastBatch is already true by then.
			bool continuedLine = !midSectionForLastBatch && section.MissionIDs[0] != startingMissionID;
			headerBar.Setup(string.Format(continuedLine ? "Section {0} (con't)" : "Section {0}: {1}", section.SectionNum, section.Title));
			nextEntryPosition.y -= headerBar.GetHeight();
			
			// Stays true until an entry of this section is kept, so an overflow on the section's
			// first entry also removes the header.
			bool addedFirstEntryInSection = true;
			int entryIndex = 0;
			foreach(string missionID in section.MissionIDs)
			{
				// Incremented before the skip, so numbering counts from the section's first ID
				// even on a continuation page. A page that starts at a section's third ID labels
				// that entry 3.
				entryIndex++;
				// IDs before the starting one are skipped. Once the start is found,
				// midSectionForLastBatch stays true, so every later ID and section is laid out.
				if(!midSectionForLastBatch && missionID != startingMissionID)
					continue;

				midSectionForLastBatch = true;
				
				MissionTableOfContentsEntry entry = null;
				// Mission lists build mission entries; otherwise each ID is treated as a table of
				// contents ID and gets an entry that links to it.
				if(isMissionList)
				{
					entry = Instantiate(MissionEntryPrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsEntry;
					MissionTableOfContentsMissionEntry missionEntry = entry.GetComponent<MissionTableOfContentsMissionEntry>();
					missionEntry.BombBinder = PageManager.BombBinder;

					Assets.Scripts.Missions.Mission mission = Assets.Scripts.Missions.MissionManager.Instance.GetMission(missionID);
					// A missing mission still gets an entry, with a placeholder name. The entry
					// counts as unlocked when its section is unlocked or when the mission is a
					// debug mission.
					missionEntry.Setup(section.SectionNum, entryIndex, mission != null ? mission.DisplayName : string.Format("<Mission {0} not found>", missionID), missionID, section.IsUnlocked || mission != null && mission.IsDebugMission, Assets.Scripts.Progression.ProgressionManager.Instance.HasBeatenMission(missionID));
				}
				else
				{
					string toCID = missionID;
					string displayName = PageManager.GetToC(toCID).DisplayName;

					entry = Instantiate(ToCEntryPrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsToCEntry;
					MissionTableOfContentsToCEntry toCEntry = entry.GetComponent<MissionTableOfContentsToCEntry>();
					toCEntry.ToCID = toCID;
					toCEntry.Parent = this;

					toCEntry.Setup(section.SectionNum, entryIndex, displayName, toCID);
				}

				entry.transform.parent = EntryParent.transform;
				entry.transform.localPosition = nextEntryPosition;
				entry.transform.localRotation = Quaternion.identity;
				entry.transform.localScale = Vector3.one;

				// Example: with y at -0.9, an entry of height 0.2 moves y to -1.1. If BottomMargin
				// is -1.0, that entry overflows.
				nextEntryPosition.y -= entry.GetHeight();

				if(nextEntryPosition.y < BottomMargin)
				{
					//We have overflowed into the next page. Remember which missionID we need to start with, and stop displaying entries.
					Destroy(entry.gameObject);
					// A header with no entry under it would be left alone at the bottom, so it is
					// removed too.
					if(addedFirstEntryInSection) Destroy(headerBar.gameObject);
					nextStartingMissionID = missionID;
					nextStartingSection = section;
					break;
				}

				Entries.Add(entry);

				addedFirstEntryInSection = false;
			}

			// Still runs after an overflow break; the outer loop then exits at its next check.
			nextEntryPosition.y -= SectionPadding;
		}

		// The first page is the one that starts at the first ID of the first section.
		bool onIntroPage = startingSection == tocData.Sections[0] && startingMissionID == tocData.Sections[0].MissionIDs[0];
		// On the first page, Previous is shown only for a mission list when there are several
		// tables of contents.
		bool canShowPrevious = !onIntroPage || PageManager.HasMultipleToCs() && isMissionList;
		// Next appears only when an overflow recorded a start for another page.
		bool canShowNext = nextStartingMissionID != null || nextStartingSection != null;
		ContinuedText.gameObject.SetActive(false);
		ShowButtons(canShowPrevious, canShowNext);
	}

	protected bool HandleCancel()
	{
		PageManager.HandlePageCancel();
		return true;
	}

	public void RefreshCompletionOfEntries()
	{
		foreach(MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsMissionEntry missionEntry = entry as MissionTableOfContentsMissionEntry;
			if(missionEntry != null)
			{
				bool beat = Assets.Scripts.Progression.ProgressionManager.Instance.HasBeatenMission(missionEntry.MissionID);
				missionEntry.UpdateState(beat);
			}
		}
	}

	protected void ShowButtons(bool previous, bool next)
	{
		PreviousButton.SetActive(previous);
		NextButton.SetActive(next);

		// When only one page-turn button is shown, it is moved to local x of zero.
		if(!next && previous)
		{
			Vector3 temp;
			temp = PreviousButton.transform.localPosition;
			temp.x = 0;
			PreviousButton.transform.localPosition = temp;
		}
		if(!previous && next)
		{
			Vector3 temp;
			temp = NextButton.transform.localPosition;
			temp.x = 0;
			NextButton.transform.localPosition = temp;
		}
	}

	/// <summary>
	/// Replaces the parent's children with this page alone. Because every page built against the
	/// same parent does this, the last page wins until ShowPage reassigns slot 0.
	/// </summary>
	public void SetupSelectable(Selectable parent)
	{
		parent.Children = new Selectable[1];
		parent.Children[0] = Selectable;
		parent.LastSelectedChild = Selectable;
		Selectable.Parent = parent;

		int numSelectables = 0;
		foreach(MissionTableOfContentsEntry entry in Entries)
		{
			if(entry.IsSelectable())
			{
				numSelectables++;
			}
		}
		// The grid is three columns wide, with one row per selectable entry plus a button row. Two
		// selectable entries give 9 slots: [null, e1, null], [null, e2, null], [Previous, Next,
		// null].
		Selectable.Children = new Selectable[(numSelectables + 1) * 3]; //rows and separators for empty buttons. No paddings for now.
		Selectable.ChildRowLength = 3;
		
		//Assign children in a super silly way because we don't have Padding children yet.
		int childIndex = 0;
		for(int i = 0; i < Entries.Count; i++)
		{
			if(Entries[i].IsSelectable())
			{
				// Entries go in the middle column with empty cells around them. Only entries that
				// report IsSelectable take a row, which keeps the array size counted above.
				Selectable.Children[childIndex++] = null;
				Selectable.Children[childIndex++] = Entries[i].Selectable;
				Selectable.Children[childIndex++] = null;
				
				Entries[i].Selectable.Parent = Selectable;
				Entries[i].Selectable.ChildRowLength = 1;
				Entries[i].Selectable.Init();
			}
		}

		//Add button row
		if(PreviousButton.activeSelf) Selectable.Children[childIndex++] = PreviousButton.GetComponent<Selectable>();
		else Selectable.Children[childIndex++] = null;

		// An inactive button leaves a null cell, so the button row always fills three slots.
		if(NextButton.activeSelf) Selectable.Children[childIndex++] = NextButton.GetComponent<Selectable>();
		else Selectable.Children[childIndex++] = null;

		Selectable.Children[childIndex++] = null;

		// Init runs only after all slots are filled.
		Selectable.Init();

		Selectable.OnDrillTo(); //just in case this page is immediately populated
	}

	/// <summary>
	/// Returns the first mission entry on this page with a matching ID; table of contents entries
	/// are ignored.
	/// </summary>
	public MissionTableOfContentsMissionEntry GetMissionEntry(string missionID)
	{
		foreach(MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsMissionEntry missionEntry = entry as MissionTableOfContentsMissionEntry;
			if(missionEntry != null && missionEntry.MissionID.Equals(missionID))
			{
				return missionEntry;
			}
		}
		return null;
	}

	public MissionTableOfContentsToCEntry GetToCEntry(string tocID)
	{
		foreach(MissionTableOfContentsEntry entry in Entries)
		{
			MissionTableOfContentsToCEntry toCEntry = entry as MissionTableOfContentsToCEntry;
			if(toCEntry != null && toCEntry.ToCID.Equals(tocID))
			{
				return toCEntry;
			}
		}
		return null;
	}

	/// <summary>
	/// Bound to the Next button's OnInteract in Awake.
	/// </summary>
	public bool ShowNextPage()
	{
		PageManager.ShowNextPage();
		return false;
	}

	public bool ShowPreviousPage()
	{
		PageManager.ShowPreviousPage();
		return false;
	}



	/// <summary>
	/// Draws a short red line at BottomMargin along EntryParent's up axis, so the page cut-off can
	/// be seen in the editor.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		Vector3 pos = EntryParent.transform.position;
		pos += EntryParent.transform.up * BottomMargin;
		Vector3 pos2 = pos + EntryParent.transform.right * 0.2f;
		Gizmos.color = Color.red;
		Gizmos.DrawLine(pos, pos2);
	}
}
