/*
 * A bomb module whose wires are spread over several pages that the player steps through with up
 * and down buttons. Awake generates a flat, shuffled list of wire slots, then builds one page per
 * block of NUM_PER_PAGE slots, plus a final finished page. Every page keeps a reference to that
 * same list and writes snipped state back into it. Pressing down asks the current page whether
 * every required wire is cut, striking if not and advancing if so; arriving at the finished page
 * passes the module. Page changes run as a coroutine, and isChangingPage blocks both buttons until
 * it ends.
 */
using BombGame;

using DarkTonic.MasterAudio;

using log4net;

using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;

public class WireSequenceComponent : BombComponent
{
    protected static ILog Logger = LogManager.GetLogger(typeof (WireSequenceComponent));

    public float TimeToSolve;
    public float TimerEndDelay;
    public DeathBarParent DeathBarParent;
    public StageIndicatorBar StageIndicator;
    public Selectable UpButton;
    public Selectable DownButton;
    /// <summary>
    /// A flat list of slots. Page p owns indices p * NUM_PER_PAGE up to, but not including, (p + 1)
    /// * NUM_PER_PAGE. The pages hold this same list, so entries they update are seen here.
    /// </summary>
    protected List<WireConfiguration> wireSequence;
    /// <summary>
    /// Index into pages. It is updated as soon as a change is requested, before the transition
    /// coroutine finishes.
    /// </summary>
    protected int currentPage;
    protected float timeRemaining;

    protected bool hasPlayerStarted;
    protected bool timerActive = true;
    protected bool isChangingPage;
    /// <summary>
    /// The furthest page the player has advanced to. The stage indicator only moves when this
    /// grows, so going back up leaves it unchanged.
    /// </summary>
    protected int lastPage;

    public WireSequencePage PagePrefab;
    public GameObject PageAnchor;

    private Animator animator;
    /// <summary>
    /// Holds NUM_PAGES wire pages followed by the finished page, so its count is NUM_PAGES + 1 and
    /// the finished page sits at index NUM_PAGES.
    /// </summary>
    private List<WireSequencePage> pages;

    #region MonoBehaviour Functions
    protected override void Awake()
    {
        base.Awake();
        ComponentType = ComponentTypeEnum.WireSequence;

        timeRemaining = TimeToSolve;
        StageIndicator.NumStages = WireSequenceRuleSetGenerator.NUM_PAGES;

        // The sequence must exist before PopulatePages, because each page reads its slice of
        // wireSequence during InitPage.
        PopulateWireSequence();
        PopulatePages();

        animator = GetComponent<Animator>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpButton.GetComponent<InteractiveObject>().OnInteract += UpButtonPressed;
        DownButton.GetComponent<InteractiveObject>().OnInteract += DownButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        UpButton.GetComponent<InteractiveObject>().OnInteract -= UpButtonPressed;
        DownButton.GetComponent<InteractiveObject>().OnInteract -= DownButtonPressed;
    }

    private void OnDestroy()
    {
        PagePrefab = null;
    }

    #endregion

    public override void Activate()
    {
        base.Activate();
        // All pages start inactive, so this first transition, from page 0 to page 0, is what makes
        // page 0 visible.
        SetCurrentPage(0);
    }

    /// <summary>
    /// Populate the <see cref="wireSequence"/> list with the 
    /// wire set.
    /// </summary>
    private void PopulateWireSequence()
    {
        // The pool holds NumWiresPerColour wires of each colour. Each wire is aimed at a random
        // terminal from 0 to NUM_PER_PAGE - 1, since Random.Range with integers excludes its upper
        // bound.
        List<WireConfiguration> unassignedWires = new List<WireConfiguration>(WireSequenceRuleSetGenerator.NumWiresPerColour * WireSequenceRuleSetGenerator.NUM_COLOURS);

        for(int wireColor = 0; wireColor < WireSequenceRuleSetGenerator.NUM_COLOURS; wireColor++)
        {
            WireColor c;
            // Colour index 0 is red, 1 is blue and anything else is black.
            switch(wireColor)
            {
                case 0:
                    c = WireColor.red;
                    break;
                case 1:
                    c = WireColor.blue;
                    break;
                default:
                    c = WireColor.black;
                    break;
            }

            for(int wire = 0; wire < WireSequenceRuleSetGenerator.NumWiresPerColour; wire++)
            {
                unassignedWires.Add(new WireConfiguration
                                    {
                                        NoWire = false,
                                        Color = c,
                                        To = Random.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE),
                                        IsSnipped = false
                                    });
            }
        }

        unassignedWires.Shuffle<WireConfiguration>();

        // This only sets capacity; the list starts empty. The RemoveRange call that follows
        // removes Count - NumWiresPerColour - 1 items from index NumWiresPerColour, keeping the
        // first NumWiresPerColour + 1 shuffled wires. For example, 3 colours of 4 wires gives a
        // pool of 12, and 7 are removed from index 4, leaving 5. Blank slots are then appended.
        wireSequence = new List<WireConfiguration>(WireSequenceRuleSetGenerator.NUM_PAGES * WireSequenceRuleSetGenerator.NUM_PER_PAGE);

        // Remove extra wires from the set.
        unassignedWires.RemoveRange(WireSequenceRuleSetGenerator.NumWiresPerColour, unassignedWires.Count - WireSequenceRuleSetGenerator.NumWiresPerColour - 1);

        // Randomly add wire configurations where wires go.
        wireSequence.AddRange(unassignedWires);

        // Add blank pages for the end.
        for(int i = 0; i < (WireSequenceRuleSetGenerator.NUM_PER_PAGE * WireSequenceRuleSetGenerator.BLANK_PAGE_COUNT); i++)
        {
            wireSequence.Add(new WireConfiguration
                             {
                                 NoWire = true
                             });
        }

        // Shuffle them up so they don't occur in the random order they were added.
        wireSequence.Shuffle<WireConfiguration>();

        // Guarantee that the first page has wires.
        bool hasWire = false;
        // Scans the first page. If it holds only blanks, the first wire found later is moved onto
        // a random slot of page one and its old slot becomes blank, so the number of wires is
        // unchanged.
        for(int i = 0; i < WireSequenceRuleSetGenerator.NUM_PER_PAGE; ++i)
        {
            WireConfiguration config = wireSequence[i];
            if(!config.NoWire)
            {
                hasWire = true;
            }
        }
        
        if(!hasWire)
        {
            for(int i = WireSequenceRuleSetGenerator.NUM_PER_PAGE - 1; i < wireSequence.Count; i++)
            {
                if(!wireSequence[i].NoWire)
                {
                    int index = Random.Range(0, WireSequenceRuleSetGenerator.NUM_PER_PAGE);

                    wireSequence[index] = wireSequence[i];
                    wireSequence[i] = new WireConfiguration
                                      {
                                          NoWire = true
                                      };
                    break;
                }
            }
        }

        // Create an iterator that figures out the wire number for each color.
        int pageLocation = 0;
        int page = 0;
        int redWireIter = 0;
        int blueWireIter = 0;
        int blackWireIter = 0;

        // Numbers each wire by how many earlier wires of its colour appear in the sequence, so the
        // rule set can tell the first red wire from the second. For example, red, blank, red, blue
        // gives red 0, red 1, blue 0.
        for(int currentWireConfiguration = 0; currentWireConfiguration < wireSequence.Count; currentWireConfiguration++)
        {
            WireConfiguration config = wireSequence[currentWireConfiguration];

            if(!config.NoWire)
            {
                switch(config.Color)
                {
                    case WireColor.black:
                        config.Number = blackWireIter;
                        blackWireIter++;
                        break;
                    case WireColor.blue:
                        config.Number = blueWireIter;
                        blueWireIter++;
                        break;
                    default:
                        config.Number = redWireIter;
                        redWireIter++;
                        break;
                }

                // WireConfiguration is a struct, so the edited copy must be written back or the
                // number is lost.
                wireSequence[currentWireConfiguration] = config;
            }

            pageLocation++;

            if(pageLocation >= WireSequenceRuleSetGenerator.NUM_PER_PAGE)
            {
                pageLocation = 0;
                page++;
            }
        }
    }

    /// <summary>
    /// Create the pages that make up the wire sequence.
    /// </summary>
    private void PopulatePages()
    {
        pages = new List<WireSequencePage>();

        for(int i = 0; i < WireSequenceRuleSetGenerator.NUM_PAGES; ++i)
        {
            WireSequencePage page = (WireSequencePage)Instantiate(PagePrefab);
            pages.Add(page);

            page.transform.parent = PageAnchor.transform;
            page.transform.localRotation = Quaternion.identity;
            page.transform.localPosition = Vector3.zero;
            // Passing the shared list lets the page record its wires and snipped state directly in
            // wireSequence.
            page.InitPage(i, WireSequenceRuleSetGenerator.NUM_PER_PAGE, wireSequence);
            page.ParentComponent = this;
            page.gameObject.SetActive(false);
        }

        // Create the "All wires cut" page.
        WireSequencePage finishedPage = (WireSequencePage)Instantiate(PagePrefab);

        finishedPage.transform.parent = PageAnchor.transform;
        finishedPage.transform.localRotation = Quaternion.identity;
        finishedPage.transform.localPosition = Vector3.zero;
        // The finished page takes no slots from the sequence; InitFinishedPage only destroys its
        // inactive wires.
        finishedPage.InitFinishedPage();
        finishedPage.ParentComponent = this;
        finishedPage.gameObject.SetActive(false);

        pages.Add(finishedPage);
    }

    #region Timer Functions

    protected IEnumerator ActivateTimer(float delay)
    {
        yield return new WaitForSeconds(delay);
        timerActive = true;
    }

    #endregion

    #region Input Functions

    private void DownButtonPressed(InteractiveObject obj)
    {
        if(IsActive)
        {
            hasPlayerStarted = true;

            // The check is against NUM_PAGES rather than pages.Count, so the player cannot advance
            // from the finished page. Presses during a transition are ignored, though
            // hasPlayerStarted is still set for any press while active.
            if(currentPage < WireSequenceRuleSetGenerator.NUM_PAGES && !isChangingPage)
            {
                if(pages[currentPage].IsValid())
                {
                    if(lastPage < currentPage+1)
                    {
                        lastPage = currentPage + 1;
                        StageIndicator.SetStage(lastPage);
                    }

                    SetCurrentPage(currentPage + 1);

                    // Advancing from the last wire page lands on index NUM_PAGES, the finished
                    // page, which triggers HandlePass unless the module is already solved.
                    if(currentPage == WireSequenceRuleSetGenerator.NUM_PAGES && !IsSolved)
                    {
                        HandlePass();
                    }
                }
                else
                {
                    // If any required wire on the page is still uncut, the player gets a strike
                    // and stays on that page.
                    HandleStrike(InteractionTypeEnum.PushButton);
                }
            }
        }
    }

    private void UpButtonPressed(InteractiveObject obj)
    {
        if(currentPage > 0 && !isChangingPage)
        {
            SetCurrentPage(currentPage - 1);
        }
    }

    protected virtual void SetCurrentPage(int newPage)
    {
        // Rejects targets outside pages, and rejects any move once the module is solved or while
        // it is inactive. This also covers the up button, which has no IsActive check of its own.
        if(newPage < 0 || newPage >= pages.Count || IsSolved || !IsActive)
        {
            return;
        }

        // The coroutine gets the old index before currentPage is overwritten, because it needs
        // that index to clear and hide the outgoing page.
        StartCoroutine(ChangePage(currentPage, newPage));
        currentPage = newPage;
    }
    #endregion

    #region Selectables
    /// <summary>
    /// Automatically updates the selectable for the given page.
    /// </summary>
    /// <param name="page"></param>
    protected void UpdateSelectables(WireSequencePage page)
    {
        // Children layout: up button at 0, down button at the end, and wire i at i + 1 with y = i
        // + 1. Wires the page destroyed still sit in Wires but compare equal to null under Unity's
        // equality, so their slots are left null.
        Selectable selectable = GetComponent<Selectable>();

        if(selectable != null)
        {
            // Initialize the number of children.
            selectable.Children = new Selectable[page.Wires.Count + 2];

            // The parent is first.
            selectable.Children[0] = UpButton;

            // The child is last.
            selectable.Children[selectable.Children.Length - 1] = DownButton;

            // Wranglin' all the children in-between.
            for(int i = 0; i < page.Wires.Count; i++)
            {
                // If the wire isn't active, we don't want it.
                if(page.Wires[i] != null)
                {
                    selectable.Children[i + 1] = page.Wires[i].GetComponent<Selectable>();
                    selectable.Children[i + 1].Parent = selectable;
                    selectable.Children[i + 1].x = 0;
                    selectable.Children[i + 1].y = i + 1;

                    // Selectable areas are turned on only when this module is the current parent
                    // or motion controls are in use.
                    if((KTInputManager.Instance.SelectableManager.GetCurrentParent() == selectable) || (KTInputManager.Instance.IsMotionControlMode()))
                    {
                        if(page.Wires[i].GetComponentInChildren<SelectableArea>() != null)
                        {
                            page.Wires[i].GetComponentInChildren<SelectableArea>().ActivateSelectableArea();
                        }
                    }
                }
            }

            selectable.Init();

            Selectable currentSelectable = KTInputManager.Instance.GetCurrentSelectable();

            // Drills back into the module if the player's current selection was one of its
            // children, so selection moves onto the new page's wires.
            if(((currentSelectable != null) && (currentSelectable.Parent == selectable)) || (KTInputManager.Instance.IsMotionControlMode()))
            {
                selectable.OnDrillTo();
            }
        }
    }

    /// <summary>
    /// Turns off highlights and removes all children in the selector for the given page.
    /// </summary>
    /// <param name="page"></param>
    protected void ClearSelectables(WireSequencePage page)
    {
        Selectable selectable = GetComponent<Selectable>();

        // Leaves only the two buttons, at y 0 and 1, so no wire from the outgoing page stays
        // selectable during the transition.
        selectable.Children = new Selectable[2];
        selectable.Children[0] = UpButton;
        UpButton.y = 0;

        selectable.Children[1] = DownButton;
        DownButton.y = 1;

        for(int i = 0; i < page.Wires.Count; i++)
        {
            if(page.Wires[i] != null)
            {
                page.Wires[i].GetComponent<Selectable>().SetHighlight(false);

                if(page.Wires[i].GetComponentInChildren<SelectableArea>() != null)
                {
                    page.Wires[i].GetComponentInChildren<SelectableArea>().DeactivateSelectableArea();
                }
            }
        }
    }
    #endregion

    public void HandleWrongWireCut()
    {
        HandleStrike(InteractionTypeEnum.CutWire);
    }

    /// <summary>
    /// Called by a page when the user has done something that means they're paying attention to this
    /// component.
    /// </summary>
    public void PlayerStarted()
    {
        hasPlayerStarted = true;
    }
    
    #region Debug Console functions
    
    [ContextMenu("Log ToString()")]
    public virtual void LogToString()
    {
        Logger.Info(ConfigurationAsString());
    }

    public string ConfigurationAsString()
    {
        StringBuilder str = new StringBuilder();
        str.Append("WireSequenceComponent configuration:\n");
        int page = 0;
        int row = 0;
        // Each line starts with row, which counts pages. The variable page counts the slot within
        // a page and is printed as the wire's start. Blank slots print only the row.
        for(int i = 0; i < wireSequence.Count; i++)
        {
            WireConfiguration config = wireSequence[i];

            if(config.NoWire)
            {
                str.AppendFormat("{0}) [Blank]\n", row);
            }
            else
            {
                str.AppendFormat("{0}) {1} from {2} to {3}{4}\n", row, config.Color, page, config.To, config.IsSnipped ? " [snipped]" : string.Empty);
            }

            page++;
            if(page >= WireSequenceRuleSetGenerator.NUM_PER_PAGE)
            {
                page = 0;
                row++;
            }
        }

        return str.ToString();
    }
    #endregion
    #region Page Transition Functions

    public IEnumerator ChangePage(int lastPage, int newPage)
    {
        // isChangingPage spans both waits, about 1.4 seconds in all, so button presses during that
        // time are ignored.
        isChangingPage = true;
        if(animator != null)
        {
            animator.SetBool("Lower", true);
        }
        ClearSelectables(pages[lastPage]);
        MasterAudio.PlaySound3DFollowTransformAndForget("wiresequence", transform);
        yield return new WaitForSeconds(.7f);
        pages[lastPage].gameObject.SetActive(false);
        pages[newPage].gameObject.SetActive(true);
        WireSequencePage page = pages[currentPage];
        // Once the module is solved, Lower stays set, so the module remains lowered after the
        // final page change.
        if(animator != null && !IsSolved) animator.SetBool("Lower", false);
        yield return new WaitForSeconds(.7f);
        isChangingPage = false;
        // Selectables are rebuilt only after the raise finishes and input is unblocked.
        UpdateSelectables(page);      
    }
    #endregion

    public override void PrepareForBatch()
    {
        // Activates every page, including the finished one. BatchComplete then restores the state
        // where only the current page is active.
        foreach(WireSequencePage page in pages)
        {
            page.gameObject.SetActive(true);
        }
    }

    public override void BatchComplete()
    {
        foreach(WireSequencePage page in pages)
        {
            page.gameObject.SetActive(false);
        }

        pages[currentPage].gameObject.SetActive(true);
    }

    public struct WireConfiguration
    {
        /// <summary>
        /// True for a blank slot. Blank entries leave Color, To, Wire and Number at their default
        /// values.
        /// </summary>
        public bool NoWire;

        // Which color the wire is.
        public WireColor Color;

        // Which number on the module the wire goes to.
        public int To;

        // If the wire has been snipped. Initially set to false for every entry of every page.
        public bool IsSnipped;

        // Which wire the game object has assigned to it.
        public WireSequenceWire Wire;

        // Which collection of this color the wire belongs too. 
        public int Number;
    }
}
