/*
 * Test page for tuning text readability on the binder. Six selectable buttons adjust the label and
 * main font sizes and the binder's hold distance for as long as each button is held. Awake turns
 * each button's interact start and end into a boolean flag. FixedUpdate applies one fixed step per
 * physics tick for every raised flag and refreshes the readouts. SetupSelectable must run for the
 * buttons to be reachable by input, because it makes them children of the binder's Selectable and
 * sets that Selectable as the input root.
 */
using System.Diagnostics;
using UnityEngine;
using TMPro;

using Debug = UnityEngine.Debug;
using Assets.Scripts.VR;

public class TextSizeTestPage : MonoBehaviour 
{
    public BombBinder BombBinder;
    public TextMeshPro LabelText;
    public TextMeshPro MainText;
    public TextMeshPro LabelTextDisplay;
    public TextMeshPro MainTextDisplay;
    public TextMeshPro HoldDistanceDisplay;
    public TextMeshPro ActualHoldDistanceDisplay;
    public TextMeshPro CameraOffset;


    public Selectable DecreaseLabel;
    public Selectable IncreaseLabel;
    public Selectable DecreaseText;
    public Selectable IncreaseText;

    public Selectable DecreaseHold;
    public Selectable IncreaseHold;

    /// <summary>
    /// Each flag is true between a button's OnInteract and OnInteractEnded, and is read every
    /// FixedUpdate.
    /// </summary>
    protected bool increaseLabelSize;
    protected bool decreaseLabelSize;
    protected bool increaseTextSize;
    protected bool decreaseTextSize;
    protected bool increaseHoldSize;
    protected bool decreaseHoldSize;

    public void Awake()
    {
        // All six Selectables need an InteractiveObject component, or GetComponent returns null
        // here and Awake throws.
        IncreaseLabel.GetComponent<InteractiveObject>().OnInteract += delegate { increaseLabelSize = true; };
        IncreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += delegate { increaseLabelSize = false; };
        DecreaseLabel.GetComponent<InteractiveObject>().OnInteract += delegate { decreaseLabelSize = true; };
        DecreaseLabel.GetComponent<InteractiveObject>().OnInteractEnded += delegate { decreaseLabelSize = false; };
        IncreaseText.GetComponent<InteractiveObject>().OnInteract += delegate { increaseTextSize = true; };
        IncreaseText.GetComponent<InteractiveObject>().OnInteractEnded += delegate { increaseTextSize = false; };
        DecreaseText.GetComponent<InteractiveObject>().OnInteract += delegate { decreaseTextSize = true; };
        DecreaseText.GetComponent<InteractiveObject>().OnInteractEnded += delegate { decreaseTextSize = false; };

        IncreaseHold.GetComponent<InteractiveObject>().OnInteract += delegate { increaseHoldSize = true; };
        IncreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += delegate { increaseHoldSize = false; };
        DecreaseHold.GetComponent<InteractiveObject>().OnInteract += delegate { decreaseHoldSize = true; };
        DecreaseHold.GetComponent<InteractiveObject>().OnInteractEnded += delegate { decreaseHoldSize = false; };
    }

    /// <summary>
    /// Changes happen per fixed step rather than per press. For example, holding the increase-label
    /// button for 100 fixed steps adds 0.05 to the label size. Holding increase and decrease
    /// together cancels out.
    /// </summary>
    protected void FixedUpdate()
    {
        float labelMod = 0.0005f;
        float textMod = 0.0005f;
        float holdMod = 0.001f;

        if (increaseLabelSize) LabelText.fontSize += labelMod;
        if (decreaseLabelSize) LabelText.fontSize -= labelMod;
        if (increaseTextSize) MainText.fontSize += textMod;
        if (decreaseTextSize) MainText.fontSize -= textMod;
        if (increaseHoldSize) 
        { 
            // Hold is called after each change, so the binder is held again with the new focus
            // distance.
            BombBinder.GetComponent<FloatingHoldable>().FocusDistance += holdMod;
            BombBinder.GetComponent<FloatingHoldable>().Hold();
        }
        if (decreaseHoldSize)
        {
            BombBinder.GetComponent<FloatingHoldable>().FocusDistance -= holdMod;
            BombBinder.GetComponent<FloatingHoldable>().Hold();
        }
        
        LabelTextDisplay.text = "Label size: "+LabelText.fontSize;
        MainTextDisplay.text = "Main Text: "+MainText.fontSize;
        HoldDistanceDisplay.text = "Hold Distance: "+BombBinder.GetComponent<FloatingHoldable>().FocusDistance+"m";
        // The measured distance between the binder and the player's active centre transform is
        // shown beside the configured focus distance.
        ActualHoldDistanceDisplay.text = "Actual Hold Distance: "+Vector3.Distance(BombBinder.transform.position, SceneManager.Instance.PlayerController.GetActiveCenterTransform().position)+"m";

        // The offset is the active centre position minus the floating-holdable target position, in
        // world metres.
        var cameraOffset = SceneManager.Instance.PlayerController.GetActiveCenterTransform().position - SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform.transform.position;
        CameraOffset.text = string.Format("({0}m, {1}m, {2}m)", cameraOffset.x, cameraOffset.y, cameraOffset.z);
    }

    public void SetupSelectable()
    {
        // With a row length of 2, the six children form three rows: label, text and hold, each
        // with its decrease and increase buttons. Init runs once the children and row length are
        // set.
        BombBinder.Selectable.Children = new Selectable[] { DecreaseLabel, IncreaseLabel, DecreaseText, IncreaseText, DecreaseHold, IncreaseHold };
        BombBinder.Selectable.ChildRowLength = 2;
        BombBinder.Selectable.Init();

        // Each button's Parent is set before its own Init.
        IncreaseLabel.Parent = BombBinder.Selectable;
        DecreaseLabel.Parent = BombBinder.Selectable;
        IncreaseText.Parent = BombBinder.Selectable;
        DecreaseText.Parent = BombBinder.Selectable;
        IncreaseHold.Parent = BombBinder.Selectable;
        DecreaseHold.Parent = BombBinder.Selectable;

        IncreaseLabel.Init();
        DecreaseLabel.Init();
        IncreaseText.Init();
        DecreaseText.Init();
        IncreaseHold.Init();
        DecreaseHold.Init();

        // The binder's Selectable becomes the input root, and its default child is selected.
        KTInputManager.Instance.RootSelectable = BombBinder.Selectable;
        KTInputManager.Instance.SelectRootDefault();
    }
	
}
