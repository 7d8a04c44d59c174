using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;
using Assets.Scripts.Settings;

namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// Super class for sections of the menu. Also a superclass for the settings screens.
	/// </summary>
	public class MenuPage : MonoBehaviour
	{
		/// <summary>
		/// The logger.
		/// </summary>
		protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MenuPage));

		/// <summary>
		/// Reference to the main menu.
		/// </summary>
		public MainMenu Parent;

		/// <summary>
		/// The entry list.
		/// </summary>
		protected List<MenuEntry> entryList;

		/// <summary>
		/// Reference to the selectable component.
		/// </summary>
		protected Selectable selectable;

		/// <summary>
		/// The title of the menu.
		/// </summary>
		protected string menuTitle = "Menu";
		
		/// <summary>
		/// Called when object is initialized.
		/// </summary>
		public virtual void Awake()
		{
			// Each page adds its own Selectable at runtime, so the page prefab should not already
			// have one.
			selectable = gameObject.AddComponent<Selectable>();
			selectable.ChildRowLength = 1;
			// The page is pass-through with one column until SetupSelectionHierarchy widens it to
			// fit the widest entry.
			selectable.IsPassThrough = true;

			selectable.OnCancel += OnExit;
		}

		/// <summary>
		/// Initialize this menu page.
		/// </summary>
		public virtual void Initialize()
		{
			CreateEntries();
			RefreshLayout();
		}

		/// <summary>
		/// Used to create the entries for this page.
		/// </summary>
		public virtual void CreateEntries()
		{
			entryList = new List<MenuEntry>();
		}

		/// <summary>
		/// Adds a menu entry.
		/// </summary>
		/// <returns>The menu entry that was added.</returns>
		/// <param name="entryName">Name of the menu entry.</param>
		/// <param name="entryText">Text of the menu entry.</param>
		/// <param name="onInteract">On interact delegate.</param>
		protected MenuEntry AddEntry(string entryName, string entryText, Selectable.OnInteractHandler onInteract)
		{
			// The entry takes its rotation from EntryAnchor. PositionEntries sets its position
			// later.
			GameObject newEntry = Instantiate(Parent.MenuEntryPrefab, Vector3.zero, Parent.EntryAnchor.rotation) as GameObject;
			newEntry.name = entryName;
			newEntry.transform.parent = transform;
			newEntry.transform.localScale = Vector3.one;

			MenuEntry menuEntry = newEntry.GetComponent<MenuEntry>();
			menuEntry.SetText(entryText);
			menuEntry.OnInteract += onInteract;

			entryList.Add(menuEntry);

			return menuEntry;
		}

		/// <summary>
		/// Adds a plus minus menu entry.
		/// </summary>
		/// <returns>The menu entry that was added.</returns>
		/// <param name="entryName">Name of the menu entry.</param>
		/// <param name="entryText">Text of the menu entry.</param>
		/// <param name="entryLabel">Text label of the menu entry.</param>
		/// <param name="onMinus">On minus delegate.</param>
		/// <param name="onPlus">On plus delegate.</param>
		protected MenuEntryPlusMinus AddPlusMinusEntry(string entryName, string entryText, string entryLabel, Selectable.OnInteractHandler onMinus, Selectable.OnInteractHandler onPlus)
		{
			GameObject newEntry = Instantiate(Parent.MenuEntryPlusMinusPrefab, Vector3.zero, Parent.EntryAnchor.rotation) as GameObject;
			newEntry.name = entryName;
			newEntry.transform.parent = transform;
			newEntry.transform.localScale = Vector3.one;

			MenuEntryPlusMinus menuEntry = newEntry.GetComponent<MenuEntryPlusMinus>();
			menuEntry.TextValue.text = entryText;
			// If LabelValue is null but entryLabel is non-empty, the else branch writes to it and
			// throws.
			if (string.IsNullOrEmpty(entryLabel) && menuEntry.LabelValue != null)
			{
				menuEntry.LabelValue.gameObject.SetActive(false);
			}
			else
			{
				menuEntry.LabelValue.text = entryLabel;
			}
			menuEntry.MinusEntry.OnInteract += onMinus;
			menuEntry.PlusEntry.OnInteract += onPlus;

			entryList.Add(menuEntry);
			return menuEntry;
		}

		/// <summary>
		/// Refreshes the layout of the menu page.
		/// </summary>
		protected void RefreshLayout()
		{
			PositionEntries();
			SetupSelectionHierarchy();
		}

		/// <summary>
		/// Positions the menu entries.
		/// </summary>
		protected virtual void PositionEntries()
		{
			Vector3 anchorPoint = Parent.EntryAnchor.position;
			float entryHeights = 0.0f;
			foreach(MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					entryHeights += entry.GetHeight();
				}
			}

			// Entries are pushed down from the anchor by the unused space, capped at 0.03. For
			// example, five plain entries total 0.125, leaving 0.075, which clamps to 0.03. If the
			// entries exceed 0.2 the shift is 0.
			float totalHeight = 0.2f;
			float maxAdjust = 0.03f;
			float heightAdjust = Mathf.Clamp(totalHeight - entryHeights, 0, maxAdjust);
			anchorPoint -= Parent.EntryAnchor.rotation * new Vector3(0, heightAdjust, 0);

			foreach(MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					float entryHeight = entry.GetHeight();
					entry.gameObject.SetActive(true);
					// Stepping half a height before and after places each entry's pivot at its own
					// center. For example, 0.025 entries are centered 0.025 apart.
					anchorPoint -= Parent.EntryAnchor.rotation * new Vector3(0, entryHeight / 2, 0);
					entry.transform.position = anchorPoint;
					anchorPoint -= Parent.EntryAnchor.rotation * new Vector3(0, entryHeight / 2, 0);
				}
				else
				{
					// Hidden entries are skipped without taking up space, so visible ones close
					// the gap.
					entry.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Sets up the selection hierarchy for a page.
		/// </summary>
		protected virtual void SetupSelectionHierarchy()
		{
			int maxRowSize = 1;
			int realChildrenSize = 0;
			foreach(MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					realChildrenSize++;
					int selectableCount = entry.GetSelectableCount();
					if (selectableCount > maxRowSize)
					{
						maxRowSize = selectableCount;
					}
				}
			}

			selectable.ChildRowLength = maxRowSize;
			// The grid is rows × maxRowSize. For example, 3 single entries and 1 plus-minus entry
			// give 4×2=8 slots, and each single row is padded with one null.
			selectable.Children = new Selectable[realChildrenSize * maxRowSize];

			int index = 0;
			foreach(MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					int selectCount = 0;
					foreach(Selectable select in entry.GetSelectables())
					{
						selectable.Children[index++] = select;
						selectCount++;
					}

					//We fill out our children with nulls so that we can ensure position in a row.
					for(int i = 0; i < maxRowSize - selectCount; i++)
					{
						selectable.Children[index++] = null;
					}
				}
			}
			
			//Set this up if this page is selected.
			foreach (Selectable child in selectable.Children)
			{
				if(child != null)
				{
					child.Parent = selectable;
				}
			}
			selectable.Init();
			// In motion mode the page is drilled into straight away. Because this runs during
			// Initialize, it happens for every page at startup.
			if(KTInputManager.Instance.IsMotionControlMode())
			{
				selectable.OnDrillTo();
			}
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		/// <param name="titleTypeDelay">Title type delay.</param>
		public virtual void Show(float titleTypeDelay, bool playSound = true)
		{
			if (playSound)
			{ 
				MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
			}
			Parent.TitleText.gameObject.SetActive(true);
			Parent.TitleText.FullText = menuTitle;
			Parent.TitleText.TypeText(titleTypeDelay);
		}

		/// <summary>
		/// Exit this page or submenu page.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected virtual bool OnExit()
		{
			// The running title typing is stopped before the page is popped, so the previous page
			// can retype its own title.
			Parent.TitleText.Cancel(false);
			Parent.ExitCurrentPage();
			// Clearing this makes re-entering the page start from its default selection instead of
			// the last entry used.
			selectable.LastSelectedChild = null;
			return true;
		}

		/// <summary>
		/// Shows the options menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowOptionsMenu()
		{
			logger.Info("ShowOptionsMenu");
			Parent.PushMenuPage(MenuPageEnum.OptionsMenu, 0f);
			return true;
		}

		/// <summary>
		/// Shows the accessibility menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowAccessibilityMenu()
		{
			logger.Info("ShowAccessibilityMenu");
			Parent.PushMenuPage(MenuPageEnum.AccessibilityMenu, 0f);
			return true;
		}

		/// <summary>
		/// Shows the credit menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowCreditsMenu()
		{
			logger.Info("ShowCreditsMenu");
			Parent.PushMenuPage(MenuPageEnum.CreditsMenu, 0f);
			return true;
		}

		/// <summary>
		/// Shows the demo option menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowDemoMenu()
		{
			logger.Info("ShowDemoMenu");
			Parent.PushMenuPage(MenuPageEnum.DemoMenu, 0f);
			return true;
		}
		
		/// <summary>
		/// Shows the sound option menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowSoundMenu()
		{
			logger.Info("ShowSoundMenu");
			Parent.PushMenuPage(MenuPageEnum.SoundMenu, 0f);
			return true;
		}
		
		/// <summary>
		/// Shows the graphics option menu.
		/// </summary>
		/// <returns><c>true</c> if handler handled cancel, <c>false</c> otherwise.</returns>
		protected bool ShowGraphicsMenu()
		{
			logger.Info("ShowGraphicsMenu");
			Parent.PushMenuPage(MenuPageEnum.GraphicsMenu, 0f);
			return true;
		}

		public bool BackDelegate()
		{
			// Motion mode pops the dossier page stack directly. Otherwise the common menu back
			// handling is used.
			if (KTInputManager.Instance.IsMotionControlMode())
				OnExit();
			else
				CommonMenuUtil.Back();
			// This returns false even after exiting.
			return false;
		}
	}
}
