using System;
using UnityEngine;

/// <summary>
/// A node of the navigation tree that the SelectableManager walks: a room holds a bomb, the bomb its
/// faces, a face its modules, a module its buttons. Children form a row-major grid of
/// ChildRowLength columns in which null entries pad rows. Input on the node is forwarded to the
/// InteractiveObject beside it.
/// </summary>
public class Selectable : MonoBehaviour
{
    /// <summary>
    /// Returns false when the handler has taken care of the selection itself, so the manager does
    /// not drill into the children.
    /// </summary>
    public delegate bool OnInteractHandler();

    /// <summary>
    /// Returns true if the handler handled cancel; the selection then goes back up a level. False
    /// leaves the selection where the handler put it.
    /// </summary>
    public delegate bool OnCancelHandler();

    public delegate void OnDeselectHandler(Selectable newSelectable);

    public Selectable[] Children = new Selectable[0];
    public int ChildRowLength = 1;
    public Selectable Parent;
    public int DefaultSelectableIndex;
    public Highlightable Highlight;

    [Tooltip("Interacting makes the held object turn this node toward the player.")]
    public bool FocusOnInteraction;
    [Tooltip("Skipped when drilling down or going back up; its default child is selected instead.")]
    public bool IsPassThrough;
    [Tooltip("Gaze keeps this selected while any of the offset rays still hits it.")]
    public bool StickyGaze;

    /// <summary>
    /// Column and row in the parent's Children grid, set by the parent's Init.
    /// </summary>
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;

    public OnInteractHandler OnInteract;
    public OnCancelHandler OnCancel;
    public Action OnSelect;
    public OnDeselectHandler OnDeselect;
    public Action OnHighlight;
    public Action OnLeft;
    public Action OnRight;

    protected SelectableArea selectableArea;
    protected bool selectableAreaSearched;
    protected bool hasInteractEnded = true;

    /// <summary>
    /// The child selected when this node was last left; null starts from the default child.
    /// </summary>
    public Selectable LastSelectedChild { get; set; }

    /// <summary>
    /// False from an interaction until its release has been handled.
    /// </summary>
    public bool HasInteractEnded
    {
        get { return hasInteractEnded; }
    }

    public SelectableArea SelectableArea
    {
        get
        {
            if (!selectableAreaSearched)
            {
                selectableAreaSearched = true;
                foreach (SelectableArea area in GetComponentsInChildren<SelectableArea>(true))
                {
                    if (area.Selectable == this || (area.Selectable == null && area.GetComponentInParent<Selectable>() == this))
                    {
                        selectableArea = area;
                        break;
                    }
                }
            }
            return selectableArea;
        }
    }

    /// <summary>
    /// Call after changing Children, ChildRowLength or Parent: gives each child its grid position
    /// (and this node as parent if it has none) and forgets a last child that is gone.
    /// </summary>
    public void Init()
    {
        if (Children == null)
        {
            Children = new Selectable[0];
        }
        int rowLength = Mathf.Max(1, ChildRowLength);
        bool lastChildFound = false;
        for (int i = 0; i < Children.Length; i++)
        {
            Selectable child = Children[i];
            if (child != null)
            {
                child.x = i % rowLength;
                child.y = i / rowLength;
                if (child.Parent == null)
                {
                    child.Parent = this;
                }
                lastChildFound |= child == LastSelectedChild;
            }
        }
        if (!lastChildFound)
        {
            LastSelectedChild = null;
        }
    }

    public int GetNextEmptyChildIndex()
    {
        if (Children == null)
        {
            return -1;
        }
        for (int i = 0; i < Children.Length; i++)
        {
            if (Children[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Children[DefaultSelectableIndex], or the first child that can be selected when that slot is
    /// empty.
    /// </summary>
    public Selectable GetDefaultChild()
    {
        if (Children == null)
        {
            return null;
        }
        if (DefaultSelectableIndex >= 0 && DefaultSelectableIndex < Children.Length && IsNavigable(Children[DefaultSelectableIndex]))
        {
            return Children[DefaultSelectableIndex];
        }
        foreach (Selectable child in Children)
        {
            if (IsNavigable(child))
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// The child to select on entering this node: the last one selected, else the default.
    /// </summary>
    public Selectable GetCurrentChild()
    {
        if (IsNavigable(LastSelectedChild))
        {
            return LastSelectedChild;
        }
        return GetDefaultChild();
    }

    protected bool IsNavigable(Selectable child)
    {
        return child != null && child.enabled && child.gameObject.activeInHierarchy && Children != null && Array.IndexOf(Children, child) >= 0;
    }

    /// <summary>
    /// This node became the one whose children are navigated: their areas take pointer hits, its own
    /// no longer does.
    /// </summary>
    public void OnDrillTo()
    {
        SetChildSelectableAreasActive(true);
        if (SelectableArea != null)
        {
            SelectableArea.DeactivateSelectableArea();
        }
    }

    public void DeactivateImmediateChildSelectableAreas()
    {
        SetChildSelectableAreasActive(false);
    }

    protected void SetChildSelectableAreasActive(bool active)
    {
        foreach (Selectable child in Children ?? new Selectable[0])
        {
            if (child != null && child.SelectableArea != null)
            {
                if (active)
                {
                    child.SelectableArea.ActivateSelectableArea();
                }
                else
                {
                    child.SelectableArea.DeactivateSelectableArea();
                }
            }
        }
    }

    /// <summary>
    /// Motion controllers touch selectables directly, so the area is always on.
    /// </summary>
    public void ActivateMotionControls()
    {
        if (SelectableArea != null)
        {
            SelectableArea.ActivateSelectableArea();
        }
    }

    /// <summary>
    /// Picked up by a motion controller: its children become touchable.
    /// </summary>
    public void OnMotionHeld()
    {
        OnDrillTo();
    }

    /// <summary>
    /// Highlights the node and tells its listeners; a pointer hover passes playSound to click the
    /// node's AudioSource, if it has one.
    /// </summary>
    public void HandleSelect(bool playSound)
    {
        SetHighlight(true);
        if (OnSelect != null)
        {
            OnSelect();
        }
        if (playSound && GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    public void HandleDeselect(Selectable newSelectable)
    {
        SetHighlight(false);
        if (OnDeselect != null)
        {
            OnDeselect(newSelectable);
        }
    }

    public void SetHighlight(bool highlight)
    {
        if (highlight)
        {
            AddHighlight();
        }
        else
        {
            RemoveHighlight();
        }
    }

    /// <summary>
    /// A node with children shows the selection outline, a leaf the interaction one.
    /// </summary>
    public void AddHighlight()
    {
        if (Highlight != null)
        {
            Highlight.On(GetDefaultChild() != null ? Highlightable.HighlightTypeEnum.Selection : Highlightable.HighlightTypeEnum.Interaction);
        }
        if (OnHighlight != null)
        {
            OnHighlight();
        }
    }

    public void RemoveHighlight()
    {
        if (Highlight != null)
        {
            Highlight.Off();
        }
    }

    /// <summary>
    /// Runs every OnInteract handler and the InteractiveObject beside this node. Returns false if
    /// any handler did.
    /// </summary>
    public bool HandleInteract()
    {
        hasInteractEnded = false;
        bool result = true;
        if (OnInteract != null)
        {
            foreach (OnInteractHandler handler in OnInteract.GetInvocationList())
            {
                result &= handler();
            }
        }
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.Interact();
        }
        return result;
    }

    public void OnInteractEnded()
    {
        hasInteractEnded = true;
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.InteractEnded();
        }
    }

    public bool IsInteracting()
    {
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        return interactiveObject != null && interactiveObject.IsInteracting();
    }

    public void HandleAnalog(float horizontal, float vertical)
    {
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.HandleAnalog(horizontal, vertical);
        }
    }

    /// <summary>
    /// Handles a direction on the selected node before the selection moves: the InteractiveObject
    /// beside it may consume it, and left and right go to OnLeft and OnRight when set.
    /// </summary>
    /// <returns><c>true</c> if selectable handled operation, <c>false</c> otherwise.</returns>
    public virtual bool HandleDirection(BombGame.Direction direction)
    {
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null && interactiveObject.HandleDirection(direction))
        {
            return true;
        }
        if (direction == BombGame.Direction.Left && OnLeft != null)
        {
            HandleLeftPush();
            return true;
        }
        if (direction == BombGame.Direction.Right && OnRight != null)
        {
            HandleRightPush();
            return true;
        }
        return false;
    }

    protected virtual void HandleLeftPush()
    {
        if (OnLeft != null)
        {
            OnLeft();
        }
    }

    protected virtual void HandleRightPush()
    {
        if (OnRight != null)
        {
            OnRight();
        }
    }
}
