using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The manual on the second screen: a grid of page thumbnails, and a large view of the open page.
/// Both are navigated through SelectableManager, which the owner assigns.
/// </summary>
public class InteractiveManual : MonoBehaviour
{
    public enum ViewEnum
    {
        LargePages,
        GridView
    }

    public SelectableManager SelectableManager;
    public InteractiveManualLargePageView LargePageView;
    public InteractiveManualGridView GridView;
    public List<Material> ManualPageMaterials = new List<Material>();

    /// <summary>
    /// Hints always shown along the screen edge.
    /// </summary>
    public InteractiveManualHelp HelpHUD;

    /// <summary>
    /// The controls overlay toggled with the help button.
    /// </summary>
    public InteractiveManualHelp HelpOverlay;

    public ViewEnum CurrentView { get; protected set; }

    protected void Awake()
    {
        GridView.SetParentManual(this);
        LargePageView.SetParentManual(this);
        HelpOverlay.gameObject.SetActive(false);
        CurrentView = ViewEnum.GridView;
        GridView.gameObject.SetActive(true);
        LargePageView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opening the large view shows the page selected in the grid; going back to the grid selects
    /// the page that was open.
    /// </summary>
    public void ChangeView(ViewEnum view)
    {
        CurrentView = view;
        GridView.gameObject.SetActive(view == ViewEnum.GridView);
        LargePageView.gameObject.SetActive(view == ViewEnum.LargePages);
        switch (view)
        {
            case ViewEnum.LargePages:
                LargePageView.ShowPage(GridView.CurrentPageIndex);
                break;
            case ViewEnum.GridView:
                GridView.SelectThumbnail(LargePageView.GetPrimaryPageIndex());
                break;
        }
    }

    public bool IsHelpOverlayEnabled()
    {
        return HelpOverlay.gameObject.activeSelf;
    }

    public void ToggleHelpOverlay()
    {
        HelpOverlay.gameObject.SetActive(!HelpOverlay.gameObject.activeSelf);
    }
}
