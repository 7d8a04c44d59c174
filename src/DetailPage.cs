/*
 * Base for binder pages that show one mission and offer start and back buttons; subclasses supply
 * SetMission and StartMission. Cancelling on the page or on either button runs OnExit, which turns
 * the binder back to its contents.
 */
using TMPro;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using UnityEngine;

public abstract class DetailPage : MonoBehaviour
{
    public BombBinder BombBinder;
    public MissionIdentifierText TextTitle;
    public TextMeshPro TextDescription;
    public Selectable StartButton;
    public Selectable BackButton;

    protected Mission currentMission;
    protected int currentTOCPage;
    protected int currentTOCIndex;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DetailPage));

    public Selectable selectable { get; protected set; }

    public virtual void Awake()
    {
        selectable = GetComponent<Selectable>();
        selectable.OnCancel += OnExit;
    }

    public virtual void Start()
    {
        StartButton.OnInteract += StartMission;
        BackButton.OnInteract += Back;
        StartButton.OnCancel += OnExit;
        BackButton.OnCancel += OnExit;
    }

    protected virtual void ResetText()
    {
        TextTitle.Text = string.Empty;
        TextDescription.text = string.Empty;
    }

    public abstract void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage);

    protected void SetupSelectable(Selectable parent)
    {
        // The page takes the Parent of the selectable passed in rather than that selectable
        // itself, making the two siblings. The input manager then selects the page's default
        // child.
        selectable.Parent = parent.Parent;
        selectable.Init();
        KTInputManager.Instance.Select(selectable.GetDefaultChild());
    }

    protected virtual bool OnExit()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", transform);
        BombBinder.HasShownMissionDetailOnce = true;
        BombBinder.ShowInitialPage();
        return false;
    }

    protected abstract bool StartMission();

    protected bool Back()
    {
        // Back goes through the input manager's cancel handling instead of calling OnExit
        // directly.
        KTInputManager.Instance.HandleCancel();
        return false;
    }
}
