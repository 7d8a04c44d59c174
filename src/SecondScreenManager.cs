using UnityEngine;

/// <summary>
/// The desktop monitor beside the headset: it shows the interactive manual or mirrors the headset.
/// </summary>
public class SecondScreenManager : MonoBehaviour
{
    public enum SecondScreenModeEnum
    {
        InteractiveManual,
        MirroredVR
    }

    public static SecondScreenManager Instance { get; protected set; }

    /// <summary>
    /// Navigates the manual; separate from the one the primary controls use.
    /// </summary>
    public SelectableManager SelectableManager;

    /// <summary>
    /// Driven by the second-screen devices, which KTInputManager hands over.
    /// </summary>
    public InteractiveManualControls SecondScreenControls;

    public SecondScreenInteractiveManual SecondScreenInteractiveManual;

    public MirroredDisplayOverlay MirroredDisplayOverlay;

    public SecondScreenModeEnum CurrentMode { get; protected set; }

    /// <summary>
    /// Set once the first scene load has finished (the loading overlay went away for the first
    /// time); until then the manual shows its loading state.
    /// </summary>
    public bool IsInitialLoadComplete { get; protected set; }

    protected void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs after the manual screen's Awake has made the manual.
    /// </summary>
    protected void Start()
    {
        SecondScreenControls.SetInteractiveManual(SecondScreenInteractiveManual.InteractiveManual);
        SwitchMode(Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode);
        if (LoadingOverlay.Instance != null)
        {
            LoadingOverlay.Instance.OnLoadingOverlayDisabled += OnLoadingOverlayDisabled;
        }
    }

    protected void OnDestroy()
    {
        if (LoadingOverlay.Instance != null)
        {
            LoadingOverlay.Instance.OnLoadingOverlayDisabled -= OnLoadingOverlayDisabled;
        }
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected void OnLoadingOverlayDisabled()
    {
        IsInitialLoadComplete = true;
    }

    public void SwitchMode(SecondScreenModeEnum mode)
    {
        CurrentMode = mode;
        SecondScreenInteractiveManual.gameObject.SetActive(mode == SecondScreenModeEnum.InteractiveManual);
        MirroredDisplayOverlay.gameObject.SetActive(mode == SecondScreenModeEnum.MirroredVR);
    }

    /// <summary>
    /// A new demo player starts on the first page of the manual's grid.
    /// </summary>
    public void OnRestartDemo()
    {
        InteractiveManual manual = SecondScreenInteractiveManual.InteractiveManual;
        manual.LargePageView.Reset();
        manual.GridView.Reset();
        manual.ChangeView(InteractiveManual.ViewEnum.GridView);
    }
}
