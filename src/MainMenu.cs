using System.Collections.Generic;
using Assets;
using UnityEngine;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Init;
using Assets.Scripts.Platform;
using Assets.Scripts.Records;
using DarkTonic.MasterAudio;

/// <summary>
/// The main menu that shows after the intro is complete.
/// </summary>
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Setting for whether the demo options are shown on the options dossier menu.
	/// </summary>
	public static bool SHOW_DEMO_OPTIONS = false;

	/// <summary>
	/// The logger.
	/// </summary>
	protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainMenu));

	/// <summary>
	/// Gets the selectable component.
	/// </summary>
	/// <value>The selectable.</value>
	public Selectable Selectable { get; protected set; }

	/// <summary>
	/// Gets the floating holdable component.
	/// </summary>
	/// <value>The floating holdable.</value>
	public FloatingHoldable FloatingHoldable { get; protected set; }

	/// <summary>
	/// Gets the setup menu page.
	/// </summary>
	/// <value>The setup menu page.</value>
	public SetupMenuPage SetupMenuPage { get; protected set; }

	/// <summary>
	/// Gets the gameplay menu page.
	/// </summary>
	/// <value>The gameplay menu page.</value>
	public GameplayMenuPage GameplayMenuPage { get; protected set; }

	/// <summary>
	/// Gets the options menu page.
	/// </summary>
	/// <value>The options menu page.</value>
	public OptionsMenuPage OptionsMenuPage { get; protected set; }

	/// <summary>
	/// Gets the demo menu page.
	/// </summary>
	/// <value>The demo menu page.</value>
	public DemoMenuPage DemoMenuPage { get; protected set; }

	/// <summary>
	/// Gets the credits menu page.
	/// </summary>
	/// <value>The credits menu page.</value>
	public CreditsMenuPage CreditsMenuPage { get; protected set; }

	/// <summary>
	/// Gets the sound menu page.
	/// </summary>
	/// <value>The sound menu page.</value>
	public SoundMenuPage SoundMenuPage { get; protected set; }

	/// <summary>
	/// Gets the graphics menu page.
	/// </summary>
	/// <value>The graphics menu page.</value>
	public GraphicsMenuPage GraphicsMenuPage { get; protected set; }

	/// <summary>
	/// Gets the accessibility menu page.
	/// </summary>
	/// <value>The accessibility menu page.</value>
	public AccessibilityMenuPage AccessibilityMenuPage { get; protected set; }

	/// <summary>
	/// Reference to the title text of the menu.
	/// </summary>
	public TypewrittenText TitleText;

	/// <summary>
	/// Reference to the cover that hides the menu. The cover rotates to reveal/hide the menu.
	/// </summary>
	public GameObject Cover;

	/// <summary>
	/// The closed rotation of the cover.
	/// </summary>
	public Vector3 ClosedRotation = new Vector3(0, 0, 185);

	/// <summary>
	/// The open rotation of the cover.
	/// </summary>
	public Vector3 OpenRotation = new Vector3(0, 0, 350);

	/// <summary>
	/// The amount of time to open the cover.
	/// </summary>
	public float CoverOpenTime = 0.3f;

	/// <summary>
	/// Whether the menu is open or not.
	/// </summary>
	protected bool isOpen;

	/// <summary>
	/// The prefab used for menu entries.
	/// </summary>
	public GameObject MenuEntryPrefab;

	/// <summary>
	/// The prefab used for menu entries with plus minus.
	/// </summary>
	public GameObject MenuEntryPlusMinusPrefab;

	/// <summary>
	/// The anchor where entries are placed in the menu.
	/// </summary>
	public Transform EntryAnchor;

	/// <summary>
	/// Reference to occluder that hides the current menu from the crosshair.
	/// So that you don't get weird stuff happening while you are interacting.
	/// </summary>
	public CrosshairOccluder FrontPageOccluder;

	/// <summary>
	/// The setup menu page prefab.
	/// </summary>
	public SetupMenuPage SetupMenuPagePrefab;

	/// <summary>
	/// The gameplay menu page prefab.
	/// </summary>
	public GameplayMenuPage GameplayMenuPagePrefab;

	/// <summary>
	/// The options menu page prefab.
	/// </summary>
	public OptionsMenuPage OptionsMenuPagePrefab;

	/// <summary>
	/// The demo menu page prefab.
	/// </summary>
	public DemoMenuPage DemoMenuPagePrefab;

	/// <summary>
	/// The credits menu page prefab.
	/// </summary>
	public CreditsMenuPage CreditsMenuPagePrefab;

	/// <summary>
	/// The sound menu page prefab.
	/// </summary>
	public SoundMenuPage SoundMenuPagePrefab;

	/// <summary>
	/// The graphics menu page prefab.
	/// </summary>
	public GraphicsMenuPage GraphicsMenuPagePrefab;

	/// <summary>
	/// The accessibility menu page prefab.
	/// </summary>
	public AccessibilityMenuPage AccessibilityMenuPagePrefab;

	/// <summary>
	/// Which page to show when you the pick up the menu.
	/// </summary>
	public MenuPageEnum PageToShowOnPickup;

	/// <summary>
	/// The list of all of the setup and options menu  pages.
	/// </summary>
	protected List<MenuPage> menuPages;

	/// <summary>
	/// The current menu page.
	/// </summary>
	protected MenuPage currentPage;

	/// <summary>
	/// The menu page stack. Allows for you to go back to previous menu pages.
	/// </summary>
	protected Stack<MenuPage> pageStack = new Stack<MenuPage>();

	/// <summary>
	/// Called when script is first initialized.
	/// Sets up and hooks up events.
	/// </summary>
	public void Awake()
	{
		// Let-go and reset both close the cover. Only OnLetGo is unhooked in OnDestroy, so the
		// OnReset subscription outlives this component.
		FloatingHoldable = GetComponent<FloatingHoldable>();
		FloatingHoldable.OnLetGo += CloseCover;
		FloatingHoldable.OnReset += CloseCoverImmediately;

		Selectable = GetComponent<Selectable>();

		// Every page is created up front, once. PushMenuPage only ever reuses these instances, so
		// page state such as LastSelectedChild persists between visits.
		menuPages = new List<MenuPage>();
		SetupMenuPage = Instantiate(SetupMenuPagePrefab, Vector3.zero, Quaternion.identity) as SetupMenuPage;
		menuPages.Add(SetupMenuPage);
		GameplayMenuPage = Instantiate(GameplayMenuPagePrefab, Vector3.zero, Quaternion.identity) as GameplayMenuPage;
		menuPages.Add(GameplayMenuPage);
		OptionsMenuPage = Instantiate(OptionsMenuPagePrefab, Vector3.zero, Quaternion.identity) as OptionsMenuPage;
		menuPages.Add(OptionsMenuPage);
		CreditsMenuPage = Instantiate(CreditsMenuPagePrefab, Vector3.zero, Quaternion.identity) as CreditsMenuPage;
		menuPages.Add(CreditsMenuPage);
		SoundMenuPage = Instantiate(SoundMenuPagePrefab, Vector3.zero, Quaternion.identity) as SoundMenuPage;
		menuPages.Add(SoundMenuPage);
		GraphicsMenuPage = Instantiate(GraphicsMenuPagePrefab, Vector3.zero, Quaternion.identity) as GraphicsMenuPage;
		menuPages.Add(GraphicsMenuPage);
		AccessibilityMenuPage = Instantiate(AccessibilityMenuPagePrefab, Vector3.zero, Quaternion.identity) as AccessibilityMenuPage;
		menuPages.Add(AccessibilityMenuPage);
		// DemoMenuPage stays null unless SHOW_DEMO_OPTIONS is set before Awake runs. Pushing
		// DemoMenu without it passes null to AddMenuPage.
		if (SHOW_DEMO_OPTIONS)
		{
			DemoMenuPage = Instantiate(DemoMenuPagePrefab, Vector3.zero, Quaternion.identity) as DemoMenuPage;
			menuPages.Add(DemoMenuPage);
		}
		// Parent has to be assigned before Initialize, because entry creation and layout read
		// Parent's prefabs and EntryAnchor.
		foreach (MenuPage menuPage in menuPages)
		{
			// Pages are instantiated at the world origin, then snapped onto the menu with a unit
			// local transform.
			menuPage.transform.parent = transform;
			menuPage.transform.localScale = Vector3.one;
			menuPage.transform.localPosition = Vector3.zero;
			menuPage.transform.localRotation = Quaternion.identity;
			menuPage.Parent = this;
			menuPage.Initialize();
		}
		GetComponent<Selectable>().OnInteract += PickUp;

		// The menu starts closed with nothing visible, so the first pickup goes through
		// OpenCover's reveal path.
		CloseCoverImmediately();
		HideAllPages();
	}

	/// <summary>
	/// Closes the cover immediately.
	/// </summary>
	public void CloseCoverImmediately()
	{
		// This snaps the cover without cancelling any running tween. A close tween still in flight
		// can keep rotating it, and its completion will still hide the pages.
		isOpen = false;
		Cover.transform.localRotation = Quaternion.Euler(ClosedRotation);
	}

	/// <summary>
	/// Called when object is destroyed.
	/// Unhooks events.
	/// </summary>
	private void OnDestroy()
	{
		GetComponent<Selectable>().OnInteract -= PickUp;
		FloatingHoldable.OnLetGo -= CloseCover;
	}

	/// <summary>
	/// Called when the object is picked up.
	/// </summary>
	/// <returns><c>true</c> if picking up was handled <c>false</c> otherwise.</returns>
	protected bool PickUp()
	{
		OpenCover();

		return true;
	}

	/// <summary>
	/// Opens the cover, revealing the menu.
	/// </summary>
	protected void OpenCover()
	{
		if (isOpen == false)
		{
			// Any running close tween is cancelled first. Otherwise it would keep rotating the
			// cover shut and then fire HideAllPages after the menu has opened.
			LeanTween.cancel(Cover);
			LeanTween.rotateLocal(Cover, OpenRotation, CoverOpenTime).setEase(LeanTweenType.easeOutCubic);
			isOpen = true;

			FrontPageOccluder.gameObject.SetActive(true);
			// In non-motion mode the stack is rebuilt on every open. The title delay equals
			// CoverOpenTime, so typing starts once the cover has finished opening.
			if(ShouldResetContentsOnClose())
			{
				ClearMenuStack();
				PushMenuPage(PageToShowOnPickup, CoverOpenTime);
			}
			else if(currentPage != null)
			{
				// In motion mode the existing stack is reused. The pages were only deactivated by
				// HideAllPages, so reactivating them shows where the player left off.
				TitleText.gameObject.SetActive(true);
				currentPage.gameObject.SetActive(true);
			}
			else
			{
				// This handles the first open in motion mode, when nothing has been pushed yet.
				PushMenuPage(PageToShowOnPickup, CoverOpenTime);
			}
		}
	}

	/// <summary>
	/// Closes the cover, hiding the menu.
	/// </summary>
	protected void CloseCover()
	{
		if (isOpen)
		{
			// Pages are hidden only when the tween completes, so the contents stay visible while
			// the cover swings shut.
			LeanTween.rotateLocal(Cover, ClosedRotation, CoverOpenTime).setEase(LeanTweenType.easeInCubic).setOnComplete(HideAllPages);
			isOpen = false;

			FrontPageOccluder.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides all menu pages.
	/// </summary>
	protected void HideAllPages()
	{
		TitleText.gameObject.SetActive(false);

		foreach(MenuPage menuPage in menuPages)
		{
			menuPage.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// When not motion controlled, the menu contents are reset each time the cover opens,
    /// while in motion control mode the current page is kept.
    /// </summary>
	protected bool ShouldResetContentsOnClose()
	{
		// Despite the name, this is checked when the cover opens. It returns true when not in
		// motion control mode.
		return (KTInputManager.Instance.IsMotionControlMode() == false);
	}

	/// <summary>
	/// Pushes a menu page onto the stack.
	/// </summary>
	/// <param name="page">The page to push.</param>
	/// <param name="titleTypeDelay">The amount of delay before throwing out the title type.
	/// Used to make sure that type doesn't type out during cover opening animation.</param>
	public void PushMenuPage(MenuPageEnum page, float titleTypeDelay)
	{
		// Enum values with no case here are ignored silently and push nothing.
		switch (page)
		{
			case MenuPageEnum.SetupMenu:
				AddMenuPage(SetupMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.GameplayMenu:
				AddMenuPage(GameplayMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.OptionsMenu:
				AddMenuPage(OptionsMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.CreditsMenu:
				AddMenuPage(CreditsMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.DemoMenu:
				AddMenuPage(DemoMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.SoundMenu:
				AddMenuPage(SoundMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.AccessibilityMenu:
				AddMenuPage(AccessibilityMenuPage, titleTypeDelay);
				break;
			case MenuPageEnum.GraphicsMenu:
				AddMenuPage(GraphicsMenuPage, titleTypeDelay);
				break;
		}
	}

	/// <summary>
	/// Clears the menu stack.
	/// </summary>
	public void ClearMenuStack()
	{
		foreach (MenuPage menuPage in menuPages)
		{
			menuPage.gameObject.SetActive(false);
		}
		// This does not reset currentPage. OpenCover pushes a new page right after calling it,
		// which reassigns currentPage.
		pageStack.Clear();
	}

	/// <summary>
	/// Exits the current page.
	/// </summary>
	public void ExitCurrentPage()
	{
		// The bottom page is never popped, so backing out can never leave the stack empty.
		if(pageStack.Count > 1)
		{
			MenuPage menuPage = pageStack.Pop();
			menuPage.gameObject.SetActive(false);
			// This check always holds, because Count was above 1 before the pop.
			if(pageStack.Count > 0)
			{
				currentPage = pageStack.Peek();
				currentPage.gameObject.SetActive(true);
				// Returning to a page retypes its title with no delay and replays the page-turn
				// sound.
				currentPage.Show(0, true);
			}
		}
	}

	/// <summary>
	/// Adds a menu page to the stack and shows.
	/// </summary>
	/// <param name="newMenuPage">The new menu page.</param>
	/// <param name="titleTypeDelay">The delay in which to start typing the title.</param>
	protected void AddMenuPage(MenuPage newMenuPage, float titleTypeDelay = 0f)
	{
		// Only one page is active at a time. Every page is hidden before the new one is shown.
		foreach (MenuPage menuPage in menuPages)
		{
			menuPage.gameObject.SetActive(false);
		}

		MenuPage lastMenuPage = null;
		if(pageStack.Count > 0)
		{
			lastMenuPage = pageStack.Peek();
		}

		pageStack.Push(newMenuPage);

		newMenuPage.gameObject.SetActive(true);
		newMenuPage.Show(titleTypeDelay, true);
		currentPage = newMenuPage;

		//On first push, we setup our initial hierarchy.
		if(pageStack.Count == 1)
		{
			SetupSelectionHierarchy();
		}

		//Only change hierarchy if it's not the initial push.
		if(lastMenuPage != null)
		{
			// The new page's selection parent becomes the entry last selected on the previous
			// page, so backing out returns focus to that entry.
			newMenuPage.GetComponent<Selectable>().Parent = lastMenuPage.GetComponent<Selectable>().LastSelectedChild;
		}
	}

	/// <summary>
	/// Sets up the selection hierarchy for the main menu.
	/// </summary>
	protected void SetupSelectionHierarchy()
	{
		// Peek throws on an empty stack, and AddMenuPage always pushes before calling this, so the
		// null check guards only a null page.
		if(pageStack.Peek() != null)
		{
			// MainMenu has exactly one child, the page at the bottom of the stack.
			Selectable.Children = new Selectable[1];
			Selectable.Children[0] = pageStack.Peek().GetComponent<Selectable>();
			//Set this up if this page is selected.
			foreach (Selectable child in Selectable.Children)
			{
				child.Parent = Selectable;
			}
			Selectable.Init();
		}
	}
}
