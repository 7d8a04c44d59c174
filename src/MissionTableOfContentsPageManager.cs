/*
 * Builds and drives the list of tables of contents in the binder's missions area. Setup makes one
 * built-in list, either the base game list or a conference list depending on the demo setting, and
 * adds each non-null mod list. Each list is wrapped in a MissionTableOfContents. When there is
 * more than one list, a top-level list of links is inserted at index 0, and each link is wired to
 * the first page of its target. currentToCIndex and currentPageIndex pick the visible page.
 * ShowPage activates just that page, and rebuilds everything first if the demo's custom setting
 * has changed since the last build. CreatePages is what splits one list's data into pages.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using log4net;
using Assets.Scripts;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using static Assets.Scripts.Settings.DemoSettings;

//Manages the "missions" category of the BombBinder, spawns MissionTableOfContentsPage prefabs.
public class MissionTableOfContentsPageManager : MonoBehaviour
{
	public MissionTableOfContentsPage MissionListPagePrefab;

	[HideInInspector]
	public BombBinder BombBinder;

	/// <summary>
	/// Holds only the real lists; the top-level list is never added here, which is what
	/// HasMultipleToCs counts.
	/// </summary>
	protected List<TableOfContentsMetaData> tocMetaDataList;
	protected List<MissionTableOfContents> tableOfContentsList;
	/// <summary>
	/// Indexes tableOfContentsList, where index 0 is the top-level list whenever there are several
	/// lists.
	/// </summary>
	protected int currentToCIndex;
	protected int currentPageIndex;
	/// <summary>
	/// Records which demo setting the current build used, so ShowPage can detect a change.
	/// </summary>
	protected CustomTableOfContents currentCustomToC;

	protected static ILog logger = LogManager.GetLogger(typeof(MissionTableOfContentsPageManager));

	/// <summary>
	/// Valid only while currentToCIndex is within tableOfContentsList.
	/// </summary>
	protected List<MissionTableOfContentsPage> CurrentPages { get { return tableOfContentsList[currentToCIndex].Pages; } }

	protected bool inited;

	public void Init()
	{
		// Guards against running setup twice when Init is called before Awake. ShowPage still
		// rebuilds directly when the demo setting changes.
		if(!inited)
		{
			inited = true;
			// Reads BombBinder.Selectable, so BombBinder has to be assigned before the first Init.
			SetupTableOfContentsMetaData();
		}
	}

	protected void Awake()
	{
		Init();
	}

	private void SetupTableOfContentsMetaData()
	{
		tocMetaDataList = new List<TableOfContentsMetaData>();
		tableOfContentsList = new List<MissionTableOfContents>();

		DemoManager demoManager = DemoManager.Instance;
		switch(demoManager.Settings.CustomToC)
		{
			case CustomTableOfContents.Conference:
				TableOfContentsMetaData conferenceToC = CreateConferenceDemoToCMetaData(demoManager.Settings.ConferenceToCSectionName);
				tocMetaDataList.Add(conferenceToC);
				break;

			case CustomTableOfContents.None:
			default:
				TableOfContentsMetaData defaultToC = CreateDefaultToCMetaData();
				tocMetaDataList.Add(defaultToC);
				break;
		}
		
		// Mod lists are added only when mods are enabled, and null lists are skipped.
		if(ModManager.Instance.ModsEnabled)
		{
			for(int i = 0; i < ModManager.Instance.ModMissionToCs.Count; i++)
			{
				TableOfContentsMetaData tempTOC = ModManager.Instance.ModMissionToCs[i];
				if(tempTOC != null)
				{
					tocMetaDataList.Add(tempTOC);
				}
			}
		}
		
		// The real lists are built first, so GetToC can find them when the top-level links are
		// wired below.
		foreach(TableOfContentsMetaData tocMetaData in tocMetaDataList)
		{
			MissionTableOfContents toc = new MissionTableOfContents();
			toc.Init(this, tocMetaData, BombBinder.Selectable, true);
			tableOfContentsList.Add(toc);
		}

		// Example: the base list plus two mod lists gives three data lists. One top-level list is
		// added, so tableOfContentsList holds four, with the base list at index 1.
		if(HasMultipleToCs())
		{
			TableOfContentsMetaData topLevelToC = new TableOfContentsMetaData();
			topLevelToC.ID = "toc_toplevel";
			topLevelToC.DisplayName = "Table of Contents";
			// A single unlocked section whose IDs are the list IDs. Because isMissionList is false
			// in the next Init, each ID becomes a link entry rather than a mission.
			topLevelToC.AddSection("Table of Contents", tocMetaDataList.Select((TableOfContentsMetaData t) => { return t.ID; }).ToList(), true);
			MissionTableOfContents toc = new	MissionTableOfContents();
			toc.Init(this, topLevelToC, BombBinder.Selectable, false);

			tableOfContentsList.Insert(0, toc);
			
			foreach(MissionTableOfContentsPage page in toc.Pages)
			{
				foreach(MissionTableOfContentsEntry entry in page.Entries)
				{
					MissionTableOfContentsToCEntry toCEntry = entry as MissionTableOfContentsToCEntry;
					if(toCEntry != null)
					{
						toCEntry.Selectable.Children = new Selectable[1];

						MissionTableOfContents assignedToC = GetToC(toCEntry.ToCID);
						List<MissionTableOfContentsPage> assignedPages = assignedToC.Pages;
						// Drilling into a link goes to the first page of its target list. Every
						// page of that list gets the link as parent, so backing out returns to it.
						toCEntry.Selectable.Children[0] = assignedPages[0].Selectable;

						foreach(MissionTableOfContentsPage assignedPage in assignedPages)
						{
							assignedPage.Selectable.Parent = toCEntry.Selectable;
						}
					}
				}
			}
		}

		currentCustomToC = demoManager.Settings.CustomToC;
		currentToCIndex = Mathf.Clamp(SetupState.LastBombBinderTOCIndex, 0, tableOfContentsList.Count - 1);
		currentPageIndex = SetupState.LastBombBinderTOCPage;
		// The saved page is clamped because the list it belongs to may now have fewer pages. The
		// saved contents index is clamped too, as there may now be fewer lists.
		currentPageIndex = Mathf.Clamp(currentPageIndex, 0, CurrentPages.Count - 1);
		// Shown without the page-turn sound.
		ShowPage(currentToCIndex, currentPageIndex, false);
	}

	public MissionTableOfContents GetToC(string tocID)
	{
		for(int i = 0; i < tableOfContentsList.Count; i++)
		{
			if (tableOfContentsList[i].ToCID.Equals(tocID))
			{
				return tableOfContentsList[i];
			}
		}

		return null;
	}

	protected TableOfContentsMetaData CreateDefaultToCMetaData()
	{
		// Sets the fixed ID and display name that the built-in list is looked up by.
		TableOfContentsMetaData toc = MissionManager.Instance.MissionDB.TableOfContents;
		toc.ID = "toc_basegame";
		toc.DisplayName = "Missions";
		return toc;
	}

	protected TableOfContentsMetaData CreateConferenceDemoToCMetaData(string title)
	{
		TableOfContentsMetaData toc = new TableOfContentsMetaData();
		// One unlocked section with five fixed mission IDs, titled from the demo setting.
		toc.AddSection(title, new List<string> { "firsttime", "onestepup", "giantleap", "fiendish", "onewitheverything" , }, true);

		return toc;
	}

	public List<MissionTableOfContentsPage> CreatePages(TableOfContentsMetaData tocData, Selectable parent, bool isMissionList)
	{
		UnityEngine.Random.seed = 33;
		//Number of sections in a TOC. IDs of the modules in each section.

		List<MissionTableOfContentsPage> pages = new List<MissionTableOfContentsPage>();
		//Populate the TOCPages with the windows that will contain the TOC contents.

		SectionMetaData currentSection;
		string currentMissionID;

		// With no sections, a placeholder section holding a single ID is put in, so the
		// first-section and first-ID indexing below always has an element.
		if(tocData.Sections == null || tocData.Sections.Count == 0)
		{
			logger.WarnFormat("TableOfContentsMetaData ({0}) does not contain valid sections.", tocData != null ? tocData.ID : "null");
			tocData.Sections = new List<SectionMetaData> { new SectionMetaData { SectionNum = 0, Title = "NO SECTIONS DEFINED", MissionIDs = new List<string> { string.Empty }, IsUnlocked = true } };
		}

		currentSection = tocData.Sections[0];
		currentMissionID = currentSection.MissionIDs[0];

		int pageCounter = 0;
		// Each pass fills one page, and PopulatePage reports through the out parameters where the
		// next page begins. The loop ends once it reports null. For example, 30 missions at 12 per
		// page make three pages.
		while(currentSection != null && currentMissionID != null)
		{
			MissionTableOfContentsPage page = Instantiate(MissionListPagePrefab, Vector3.zero, Quaternion.identity) as MissionTableOfContentsPage;
			page.name = string.Format("TableOfContentsPage {0} {1} (Section: {2} \"{3}\")", tocData.ID, pageCounter, currentSection.SectionNum, currentSection.Title);
			page.transform.parent = transform;
			page.transform.localPosition = Vector3.zero;
			page.transform.localRotation = Quaternion.identity;
			page.transform.localScale = Vector3.one;
			page.PageManager = this;

			page.PopulatePage(tocData, currentSection, currentMissionID, isMissionList, out currentSection, out currentMissionID);

			// Pages start hidden; ShowPage activates the one to display.
			page.gameObject.SetActive(false);

			// Each call makes this page the parent's only child. After the loop the parent points
			// at the last page until ShowPage reassigns it.
			page.SetupSelectable(parent);

			pages.Add(page);
			pageCounter++;
		}

		return pages;

	}

	//Call whenever the player beats a mission to update modules to show "beat" status.
	public void RefreshEntries()
	{
		// Covers every page of every list, including the top-level list, whose link entries the
		// page refresh skips.
		foreach(MissionTableOfContents toc in tableOfContentsList)
		{
			foreach(MissionTableOfContentsPage page in toc.Pages)
			{
				page.RefreshCompletionOfEntries();
			}
		}
	}

	public void ShowLastViewedPage()
	{
		ShowPage(currentToCIndex, currentPageIndex, false);
		// Selection moves into the page only when there is a single list or a sub-list is current.
		// Outside motion-control mode the binder's selectable area is then deactivated.
		if(!HasMultipleToCs() || currentToCIndex > 0)
		{
            MissionTableOfContentsPage curPage = GetPage(currentToCIndex, currentPageIndex);
			KTInputManager.Instance.Select(curPage.Selectable.GetCurrentChild());
			if(!KTInputManager.Instance.IsMotionControlMode())
			{
				BombBinder.Selectable.SelectableArea.DeactivateSelectableArea();
			}
		}
	}

	public int GetCurrentPage()
	{
		return currentPageIndex;
	}

	public int GetCurrentToCIndex()
	{
		return currentToCIndex;
	}

	/// <summary>
	/// The loop does not stop at the first match, so with duplicate IDs the last matching list ends
	/// up shown.
	/// </summary>
	public void ShowToC(string tocID)
	{
		for(int i = 0; i < tableOfContentsList.Count; i++)
		{
			if (tableOfContentsList[i].ToCID.Equals(tocID))
			{
				currentToCIndex = i;
				currentPageIndex = 0;
				ShowPage(currentToCIndex, currentPageIndex);
			}
		}
	}

	public void ShowPage(int desiredToCIndex, int desiredPageNum, bool playSound = true)
	{
		// A rebuild replaces both lists and forces the first list's first page.
		if(DemoManager.Instance.Settings.CustomToC != currentCustomToC)
		{
			logger.Debug("Custom ToC contents changed, rebuilding.");
			SetupTableOfContentsMetaData();
			desiredToCIndex = 0;
			desiredPageNum = 0;
		}

		logger.DebugFormat("Showing ToC {0} page {1}.", desiredToCIndex, desiredPageNum);
		// Every page of every list is visited. Only the requested one is activated, so an
		// out-of-range index leaves no page visible.
		for(int tocIndex = 0; tocIndex < tableOfContentsList.Count; tocIndex++)
		{
			bool onDesiredToC = tocIndex == desiredToCIndex;
			for(int pageNum = 0; pageNum < tableOfContentsList[tocIndex].Pages.Count; pageNum++)
			{
				bool onDesiredPage = pageNum == desiredPageNum;
				if(onDesiredToC && onDesiredPage)
				{
					tableOfContentsList[tocIndex].Pages[pageNum].gameObject.SetActive(true);
					// Points the shared parent at the shown page and clears its last selection, so
					// navigation starts fresh on that page.
					tableOfContentsList[tocIndex].Pages[pageNum].Selectable.Parent.Children[0] = tableOfContentsList[tocIndex].Pages[pageNum].Selectable;
					tableOfContentsList[tocIndex].Pages[pageNum].Selectable.Parent.LastSelectedChild = null;
				}
				else
				{
					tableOfContentsList[tocIndex].Pages[pageNum].gameObject.SetActive(false);
				}
			}
		}
		if(playSound)
		{
			MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
		}
	}

	/// <summary>
	/// Returns null when either index is out of range.
	/// </summary>
	public MissionTableOfContentsPage GetPage(int desiredToCIndex, int desiredPageNum)
	{
		for(int tocIndex = 0; tocIndex < tableOfContentsList.Count; tocIndex++)
		{
			bool onDesiredToC = tocIndex == desiredToCIndex;
			for(int pageNum = 0; pageNum < tableOfContentsList[tocIndex].Pages.Count; pageNum++)
			{
				bool onDesiredPage = pageNum == desiredPageNum;
				if(onDesiredToC && onDesiredPage)
				{
					return tableOfContentsList[tocIndex].Pages[pageNum];
				}
			}
		}
		return null;
	}

	public void HandlePageCancel()
	{
		// Backing out from a sub-list returns to index 0. At index 0 nothing happens.
		if(currentToCIndex != 0)
		{
			//When pressing back from a subsidiary ToC, return to the master ToC.
			currentToCIndex = 0;
			currentPageIndex = 0;
			ShowPage(currentToCIndex, currentPageIndex);
		}
	}
    
	public void ShowNextPage()
	{
		// There is no upper bound check. This is reached from the Next button, which PopulatePage
		// shows only when another page exists.
		currentPageIndex += 1;
		ShowPage(currentToCIndex, currentPageIndex);
		// Selection is kept on a page-turn button, preferring the one in the direction just moved.
		if(CurrentPages[currentPageIndex].NextButton.activeSelf)
		{
			KTInputManager.Instance.Select(CurrentPages[currentPageIndex].NextButton.GetComponent<Selectable>());
		}
        else if(CurrentPages[currentPageIndex].PreviousButton.activeSelf)
        {
            KTInputManager.Instance.Select(CurrentPages[currentPageIndex].PreviousButton.GetComponent<Selectable>());
        }
        else
        {
            logger.Error("Both next and previous buttons on new page are inactive!");
        }
	}

	public void ShowPreviousPage()
	{
		// From the first page, this backs out through the input manager instead. In motion-control
		// mode the Previous button is selected first.
		if(currentPageIndex > 0)
		{
			currentPageIndex -= 1;
			ShowPage(currentToCIndex, currentPageIndex);
			if (CurrentPages[currentPageIndex].PreviousButton.activeSelf)
			{
				KTInputManager.Instance.Select(CurrentPages[currentPageIndex].PreviousButton.GetComponent<Selectable>());
			}
            else if (CurrentPages[currentPageIndex].NextButton.activeSelf)
            {
                KTInputManager.Instance.Select(CurrentPages[currentPageIndex].NextButton.GetComponent<Selectable>());
            }
            else
            {
                logger.Error("Both next and previous buttons on new page are inactive!");
            }
        }
        else
        {
            if(KTInputManager.Instance.IsMotionControlMode())
            {
                KTInputManager.Instance.Select(CurrentPages[currentPageIndex].PreviousButton.GetComponent<Selectable>());
            }
            KTInputManager.Instance.HandleCancel();
        }
	}

	/// <summary>
	/// Counts only the real lists, so the top-level list never adds to the count.
	/// </summary>
	public bool HasMultipleToCs()
	{
		return tocMetaDataList.Count > 1;
	}

	/// <summary>
	/// Searches lists in order, top-level first, and returns the first match.
	/// </summary>
	public MissionTableOfContentsMissionEntry GetMissionEntry(string missionID)
	{
		foreach(MissionTableOfContents toc in tableOfContentsList)
		{
			foreach(MissionTableOfContentsPage page in toc.Pages)
			{
				MissionTableOfContentsMissionEntry entry = page.GetMissionEntry(missionID);
				if(entry != null)
				{
					return entry;
				}
			}
		}
		return null;
	}

	public MissionTableOfContentsToCEntry GetToCEntry(string tocID)
	{
		foreach(MissionTableOfContents toc in tableOfContentsList)
		{
			foreach(MissionTableOfContentsPage page in toc.Pages)
			{
				MissionTableOfContentsToCEntry entry = page.GetToCEntry(tocID);
				if(entry != null)
				{
					return entry;
				}
			}
		}
		return null;
	}
}
