using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using Assets.Scripts.Input;
using log4net;

/// <summary>
/// Walks a tree of Selectables: it keeps the current selection and the parent whose children are
/// navigated, moves through the parent's grid, drills into children on interact and goes back up on
/// cancel. It also holds the picked-up FloatingHoldable and the rotation the controls give it: a
/// base rotation (the held object's focus pose), a tilt with a spin about the face normal on top,
/// and an inspect rotation.
/// </summary>
public class SelectableManager : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(SelectableManager));

    /// <summary>
    /// Parent chains are short; the bound only keeps a malformed, looping chain from hanging.
    /// </summary>
    protected const int MAX_TREE_DEPTH = 32;

    /// <summary>
    /// Raised when the controls set the held object's tilt.
    /// </summary>
    public Action<Vector3> OnHeldObjectTiltChangedExternally;

    public Transform ControlsInspectTransform { get; protected set; }

    protected Selectable currentSelectable;
    protected Selectable currentParent;
    protected Selectable lockedSelectable;
    protected FloatingHoldable currentFloatingHoldable;
    protected Selectable focusedSelectable;

    protected Transform baseHeldObjectTransform;
    protected Transform controlsTransform;
    protected Vector3 heldObjectTiltEulerAngles;
    protected float zSpin;
    protected bool startedOnBackFace;
    protected bool isRotatingToFocus;
    protected LTDescr baseRotationTween;
    protected LTDescr controlsRotationTween;

    protected void Awake()
    {
        baseHeldObjectTransform = new GameObject("BaseHeldObject").transform;
        baseHeldObjectTransform.parent = transform;
        controlsTransform = new GameObject("Controls").transform;
        controlsTransform.parent = transform;
        ControlsInspectTransform = new GameObject("ControlsInspect").transform;
        ControlsInspectTransform.parent = controlsTransform;
    }

    #region Selection
    public Selectable GetCurrentSelectable()
    {
        return currentSelectable;
    }

    public Selectable GetCurrentParent()
    {
        return currentParent;
    }

    /// <summary>
    /// Selects the given node among its siblings. A pass-through node, or a root without a parent,
    /// is entered instead: its current child gets selected. Ignored while another node is locked.
    /// </summary>
    public void Select(Selectable newSelectable, bool playSound = false)
    {
        if (newSelectable == null || (lockedSelectable != null && newSelectable != lockedSelectable))
        {
            return;
        }
        if ((newSelectable.IsPassThrough || newSelectable.Parent == null) && GetNodeToEnter(newSelectable).GetCurrentChild() != null)
        {
            DrillInto(newSelectable, playSound);
        }
        else
        {
            SetSelection(newSelectable, newSelectable.Parent, playSound);
        }
    }

    public void SelectRootDefault()
    {
        if (KTInputManager.Instance == null || KTInputManager.Instance.RootSelectable == null)
        {
            return;
        }
        Selectable root = KTInputManager.Instance.RootSelectable;
        Selectable child = root.GetDefaultChild();
        if (child != null && child.IsPassThrough && GetNodeToEnter(child).GetCurrentChild() != null)
        {
            DrillInto(child, false);
        }
        else
        {
            // The root's children may have changed since it was last navigated.
            ChangeParent(root);
            SetSelection(child, root, false);
        }
    }

    public void ClearSelection()
    {
        if (currentSelectable != null)
        {
            currentSelectable.HandleDeselect(null);
        }
        currentSelectable = null;
        currentParent = null;
        lockedSelectable = null;
    }

    /// <summary>
    /// Selects the node and keeps the selection there, ignoring direction, cancel and other
    /// selections, until UnlockSelection.
    /// </summary>
    public void LockSelection(Selectable selectable)
    {
        lockedSelectable = null;
        Select(selectable);
        lockedSelectable = selectable;
    }

    public void UnlockSelection()
    {
        lockedSelectable = null;
    }

    protected void SetSelection(Selectable newSelectable, Selectable newParent, bool playSound)
    {
        Selectable oldSelectable = currentSelectable;
        if (oldSelectable != null && oldSelectable != newSelectable)
        {
            oldSelectable.HandleDeselect(newSelectable);
        }
        if (newParent != currentParent)
        {
            ChangeParent(newParent);
        }
        currentSelectable = newSelectable;
        if (newParent != null && newSelectable != null)
        {
            newParent.LastSelectedChild = newSelectable;
        }
        if (newSelectable != null && newSelectable != oldSelectable)
        {
            newSelectable.HandleSelect(playSound);
        }
    }

    /// <summary>
    /// Only the children of the current parent take pointer hits, so every other area of the trees
    /// involved is switched off. Motion controls touch everything, so their areas are left alone.
    /// </summary>
    protected void ChangeParent(Selectable newParent)
    {
        if (!IsMotionControlMode())
        {
            HashSet<Selectable> visited = new HashSet<Selectable>();
            DeactivateAreasBelow(GetTop(currentParent), visited);
            DeactivateAreasBelow(GetTop(newParent), visited);
        }
        // Leaving a focused node lets the held object back out to its normal distance.
        if (focusedSelectable != null && focusedSelectable != newParent && !IsAncestor(focusedSelectable, newParent))
        {
            focusedSelectable = null;
            if (currentFloatingHoldable != null)
            {
                currentFloatingHoldable.Defocus(false, false);
            }
        }
        currentParent = newParent;
        if (newParent != null)
        {
            newParent.OnDrillTo();
        }
        logger.DebugFormat("Navigating the children of {0}", newParent != null ? newParent.name : "nothing");
    }

    protected static Selectable GetTop(Selectable selectable)
    {
        int depth = 0;
        while (selectable != null && selectable.Parent != null && selectable.Parent != selectable && depth++ < MAX_TREE_DEPTH)
        {
            selectable = selectable.Parent;
        }
        return selectable;
    }

    protected static void DeactivateAreasBelow(Selectable selectable, HashSet<Selectable> visited)
    {
        if (selectable == null || selectable.Children == null || !visited.Add(selectable))
        {
            return;
        }
        selectable.DeactivateImmediateChildSelectableAreas();
        foreach (Selectable child in selectable.Children)
        {
            DeactivateAreasBelow(child, visited);
        }
    }

    /// <summary>
    /// Makes the node the current parent and selects its current child, passing through pass-through
    /// children. A held object with several faces is entered through the selectable of its active
    /// face.
    /// </summary>
    protected void DrillInto(Selectable selectable, bool playSound)
    {
        Selectable parent = GetNodeToEnter(selectable);
        Selectable child = parent.GetCurrentChild();
        int depth = 0;
        while (child != null && child.IsPassThrough && depth++ < MAX_TREE_DEPTH)
        {
            Selectable inner = GetNodeToEnter(child);
            if (inner.GetCurrentChild() == null)
            {
                break;
            }
            parent = inner;
            child = inner.GetCurrentChild();
        }
        if (child != null)
        {
            SetSelection(child, parent, playSound);
        }
    }

    protected Selectable GetNodeToEnter(Selectable selectable)
    {
        FloatingHoldable holdable = selectable.GetComponent<FloatingHoldable>();
        if (holdable != null && holdable.Faces != null && holdable.Faces.Length > 1)
        {
            Selectable face = holdable.GetFaceSelectable(holdable.ActiveFace);
            if (face != null && face.GetCurrentChild() != null)
            {
                return face;
            }
        }
        return selectable;
    }

    protected static bool IsAncestor(Selectable ancestor, Selectable selectable)
    {
        int depth = 0;
        for (Selectable p = selectable; p != null && depth < MAX_TREE_DEPTH; p = p.Parent == p ? null : p.Parent, depth++)
        {
            if (p == ancestor)
            {
                return true;
            }
        }
        return false;
    }

    protected static bool IsMotionControlMode()
    {
        return KTInputManager.Instance != null && KTInputManager.Instance.IsMotionControlMode();
    }
    #endregion

    #region Input verbs
    /// <summary>
    /// The selected node may use the direction itself; otherwise the selection moves to the
    /// neighbouring child in the parent's grid, if there is one.
    /// </summary>
    public void HandleDirectionChange(BombGame.Direction direction, bool playSound)
    {
        if (currentSelectable == null)
        {
            return;
        }
        if (currentSelectable.HandleDirection(direction) || currentParent == null || lockedSelectable != null)
        {
            return;
        }
        Selectable next = GetChildInDirection(currentParent, currentSelectable, direction);
        if (next != null)
        {
            SetSelection(next, currentParent, playSound);
        }
    }

    /// <summary>
    /// Interacts with the selected node: a FloatingHoldable on it is picked up, its handlers and
    /// InteractiveObject run, and unless a handler declined, the selection drills into its
    /// children, turning the held object to it when it focuses on interaction.
    /// </summary>
    public void HandleInteract()
    {
        Selectable selectable = currentSelectable;
        if (selectable == null)
        {
            return;
        }
        FloatingHoldable holdable = selectable.GetComponent<FloatingHoldable>();
        bool pickUp = holdable != null && holdable != currentFloatingHoldable && !IsMotionControlMode();
        if (pickUp)
        {
            PickUp(holdable);
        }
        bool drill = selectable.HandleInteract();
        if (!drill || currentSelectable != selectable || lockedSelectable != null || GetNodeToEnter(selectable).GetCurrentChild() == null)
        {
            return;
        }
        if (selectable.FocusOnInteraction && currentFloatingHoldable != null && !pickUp)
        {
            focusedSelectable = selectable;
            currentFloatingHoldable.Focus(selectable.transform, currentFloatingHoldable.FocusDistance, KTInputManager.Instance.ShouldRotateOnFocus());
        }
        DrillInto(selectable, false);
    }

    /// <summary>
    /// Gives the selected node's OnCancel, or else the parent's, the chance to handle cancel, then
    /// goes up a level: the parent becomes the selection, skipping pass-through nodes and the faces
    /// of a held object. Reaching the held object itself puts it down.
    /// </summary>
    public void HandleCancel()
    {
        if (lockedSelectable != null || currentParent == null)
        {
            return;
        }
        Selectable.OnCancelHandler onCancel = currentSelectable != null && currentSelectable.OnCancel != null ? currentSelectable.OnCancel : currentParent.OnCancel;
        if (onCancel != null)
        {
            bool goUp = true;
            foreach (Selectable.OnCancelHandler handler in onCancel.GetInvocationList())
            {
                goUp &= handler();
            }
            if (!goUp)
            {
                return;
            }
        }

        Selectable target = currentParent;
        int depth = 0;
        while (target.Parent != null && target.Parent != target && (target.IsPassThrough || IsFaceOfHeldObject(target)) && depth++ < MAX_TREE_DEPTH)
        {
            target = target.Parent;
        }
        if (target.Parent == null || target.Parent == target || target.IsPassThrough || IsFaceOfHeldObject(target))
        {
            // A root has no siblings to be selected among: there is nothing above to go back to.
            return;
        }
        if (currentFloatingHoldable != null && target.GetComponent<FloatingHoldable>() == currentFloatingHoldable)
        {
            LetGo();
        }
        SetSelection(target, target.Parent, false);
    }

    protected bool IsFaceOfHeldObject(Selectable selectable)
    {
        if (currentFloatingHoldable == null || currentFloatingHoldable.Faces == null)
        {
            return false;
        }
        foreach (FaceSelectable face in currentFloatingHoldable.Faces)
        {
            if (face.Selectable == selectable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The active face follows the spin: from 90 to 270 degrees the rear face looks at the player
    /// (the spin starts at 180 when the object was picked up rear side up). While a face of the held
    /// object is being navigated, it is the face that looks at the player.
    /// </summary>
    public void HandleFaceSelection()
    {
        if (currentFloatingHoldable == null)
        {
            return;
        }
        FaceEnum face = (zSpin > 90f && zSpin < 270f) ? FaceEnum.Rear : FaceEnum.Front;
        currentFloatingHoldable.ActiveFace = face;
        if (IsFaceOfHeldObject(currentParent))
        {
            Selectable faceSelectable = currentFloatingHoldable.GetFaceSelectable(face);
            if (faceSelectable != null && faceSelectable != currentParent && faceSelectable.GetCurrentChild() != null)
            {
                SetSelection(faceSelectable.GetCurrentChild(), faceSelectable, false);
            }
        }
    }

    /// <summary>
    /// Motion controllers grab objects themselves: whatever is held is put down and every
    /// FloatingHoldable moves by physics.
    /// </summary>
    public void EnableMotionControls()
    {
        LetGo();
        foreach (FloatingHoldable holdable in FindObjectsOfType<FloatingHoldable>())
        {
            holdable.EnableMotionControls();
        }
    }
    #endregion

    #region Held object
    public FloatingHoldable GetCurrentFloatingHoldable()
    {
        return currentFloatingHoldable;
    }

    /// <summary>
    /// Picks the object up and selects inside it, as interacting with it would.
    /// </summary>
    public void Hold(FloatingHoldable holdable)
    {
        if (holdable == null)
        {
            return;
        }
        if (holdable != currentFloatingHoldable)
        {
            PickUp(holdable);
        }
        Selectable selectable = holdable.GetComponent<Selectable>();
        if (selectable != null && GetNodeToEnter(selectable).GetCurrentChild() != null)
        {
            DrillInto(selectable, false);
        }
    }

    protected void PickUp(FloatingHoldable holdable)
    {
        LetGo();
        currentFloatingHoldable = holdable;
        startedOnBackFace = holdable.ActiveFace == FaceEnum.Rear;
        zSpin = startedOnBackFace ? 180f : 0f;
        heldObjectTiltEulerAngles = Vector3.zero;
        ControlsInspectTransform.localRotation = Quaternion.identity;
        holdable.DisableMotionControls();
        holdable.Hold();
        if (!string.IsNullOrEmpty(holdable.HoldSound))
        {
            MasterAudio.PlaySound3DAtTransformAndForget(holdable.HoldSound, holdable.transform);
        }
    }

    /// <summary>
    /// The tutorial swaps the held object without picking anything up or putting it down.
    /// </summary>
    public void TutorialSetHoldable(FloatingHoldable holdable)
    {
        currentFloatingHoldable = holdable;
    }

    public void LetGo()
    {
        if (currentFloatingHoldable != null)
        {
            FloatingHoldable holdable = currentFloatingHoldable;
            currentFloatingHoldable = null;
            focusedSelectable = null;
            isRotatingToFocus = false;
            LeanTween.cancel(gameObject);
            holdable.LetGo();
        }
    }

    public bool IsRotatingToFocus()
    {
        return isRotatingToFocus;
    }

    public bool StartedOnBackFace()
    {
        return startedOnBackFace;
    }

    public FaceEnum GetActiveFace()
    {
        return currentFloatingHoldable != null ? currentFloatingHoldable.ActiveFace : FaceEnum.Front;
    }

    /// <summary>
    /// Tweens the base rotation; the controls keep following it with the current tilt on top.
    /// </summary>
    public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime)
    {
        baseHeldObjectTransform.rotation = startingRotation;
        controlsTransform.rotation = startingRotation * Quaternion.Euler(heldObjectTiltEulerAngles);
        if (baseRotationTween != null)
        {
            baseRotationTween.cancel();
        }
        baseRotationTween = LeanTween.value(gameObject, (float t) =>
        {
            baseHeldObjectTransform.rotation = Quaternion.Slerp(startingRotation, targetRotation, t);
            if (!isRotatingToFocus)
            {
                controlsTransform.rotation = baseHeldObjectTransform.rotation * Quaternion.Euler(heldObjectTiltEulerAngles);
            }
        }, 0f, 1f, tweenTime).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// Turns the controls to the focus rotation and clears tilt, spin and inspect on the way, so the
    /// object ends up square to the player; input rotation waits until it has arrived.
    /// </summary>
    public void RotateControlsToFocus(Quaternion targetRotation, float tweenTime)
    {
        Quaternion startingRotation = controlsTransform.rotation;
        isRotatingToFocus = true;
        startedOnBackFace = GetActiveFace() == FaceEnum.Rear;
        zSpin = startedOnBackFace ? 180f : 0f;
        heldObjectTiltEulerAngles = Vector3.zero;
        ControlsInspectTransform.localRotation = Quaternion.identity;
        if (controlsRotationTween != null)
        {
            controlsRotationTween.cancel();
        }
        controlsRotationTween = LeanTween.value(gameObject, (float t) =>
        {
            controlsTransform.rotation = Quaternion.Slerp(startingRotation, targetRotation, t);
        }, 0f, 1f, tweenTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => isRotatingToFocus = false);
    }

    /// <summary>
    /// The rotation the held object takes: the controls rotation with the inspect rotation on top.
    /// </summary>
    public Quaternion GetControlWorldRotation()
    {
        return ControlsInspectTransform.rotation;
    }

    public void SetControlsRotation(Quaternion rotation)
    {
        controlsTransform.rotation = rotation;
    }

    public Transform GetBaseHeldObjectTransform()
    {
        return baseHeldObjectTransform;
    }

    public void SetBaseHeldObjectTransformRotation(Quaternion rotation)
    {
        baseHeldObjectTransform.rotation = rotation;
    }

    public Vector3 GetHeldObjectTiltEulerAngles()
    {
        return heldObjectTiltEulerAngles;
    }

    public void SetHeldObjectTiltEulerAngles(Vector3 tiltEulerAngles)
    {
        heldObjectTiltEulerAngles = tiltEulerAngles;
        if (OnHeldObjectTiltChangedExternally != null)
        {
            OnHeldObjectTiltChangedExternally(tiltEulerAngles);
        }
    }

    /// <summary>
    /// Spin about the face normal in degrees, 0..360; 0 shows the front face.
    /// </summary>
    public float GetZSpin()
    {
        return zSpin;
    }

    public void SetZSpin(float spin)
    {
        zSpin = spin;
    }
    #endregion

    #region Grid
    /// <summary>
    /// The child next to the given one in the parent's grid, skipping empty slots; for up and down
    /// the child nearest in column on the next row that has one. Null at the edge of the grid.
    /// </summary>
    protected static Selectable GetChildInDirection(Selectable parent, Selectable from, BombGame.Direction direction)
    {
        Selectable[] children = parent.Children ?? new Selectable[0];
        int index = Array.IndexOf(children, from);
        if (index < 0)
        {
            return parent.GetCurrentChild();
        }
        int rowLength = Mathf.Max(1, parent.ChildRowLength);
        int column = index % rowLength;
        int row = index / rowLength;
        int rows = (children.Length + rowLength - 1) / rowLength;
        switch (direction)
        {
            case BombGame.Direction.Left:
            case BombGame.Direction.Right:
                int step = direction == BombGame.Direction.Left ? -1 : 1;
                for (int c = column + step; c >= 0 && c < rowLength; c += step)
                {
                    Selectable child = GetChildAt(parent, c, row);
                    if (IsNavigable(child))
                    {
                        return child;
                    }
                }
                break;
            case BombGame.Direction.Up:
            case BombGame.Direction.Down:
                int rowStep = direction == BombGame.Direction.Up ? -1 : 1;
                for (int r = row + rowStep; r >= 0 && r < rows; r += rowStep)
                {
                    // Nearest column first, the left one on a tie.
                    for (int offset = 0; offset < rowLength; offset++)
                    {
                        Selectable child = GetChildAt(parent, column - offset, r);
                        if (!IsNavigable(child))
                        {
                            child = GetChildAt(parent, column + offset, r);
                        }
                        if (IsNavigable(child))
                        {
                            return child;
                        }
                    }
                }
                break;
        }
        return null;
    }

    protected static Selectable GetChildAt(Selectable parent, int column, int row)
    {
        int rowLength = Mathf.Max(1, parent.ChildRowLength);
        int index = row * rowLength + column;
        if (column < 0 || column >= rowLength || index >= parent.Children.Length)
        {
            return null;
        }
        return parent.Children[index];
    }

    protected static bool IsNavigable(Selectable child)
    {
        return child != null && child.enabled && child.gameObject.activeInHierarchy;
    }
    #endregion
}
