/*
 * Base behaviour for a result page shown in the bomb binder. ShowResultsPage stores the dismiss
 * callback, puts the page's buttons under the binder's selectable, either at once or after a
 * delay, and starts the subclass's DisplayCoroutine. While displayRoutine is non-null, a button
 * press skips the animation through ImmediatelyShow. Once it is null, a press passes the chosen
 * UserAction to the callback.
 */
using Assets.Scripts;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Services;
using Assets.Scripts.Stats;
using Assets.Scripts.Utility;
using System.Collections;
using UnityEngine;

public abstract class ResultPage : MonoBehaviour, IAdditionalPageSelectable
{
    public enum UserAction
    {
        Continue,
        Retry
    }
    
    public delegate void OnDismissEvent(UserAction action);
    
    public BombBinder BombBinder;

    public Selectable ContinueButton;
    public Selectable RetryButton;
    public Selectable RestartDemoButton;

    public MissionIdentifierText MissionName;

    public float InitialDelay;

    public GameObject Stamp;
    public float AfterStampPause;

    public LeaderboardPage Leaderboard;

    /// <summary>
    /// Non-null while the reveal animation runs; ButtonPressed uses it to choose between skipping
    /// and dismissing.
    /// </summary>
    protected Coroutine displayRoutine;

    /// <summary>
    /// Cleared after it is invoked, so a repeated press cannot dismiss twice.
    /// </summary>
    protected OnDismissEvent onDismiss;
    
    /// <summary>
    /// Only Awake resets this, so achievements are shown at most once per component lifetime.
    /// </summary>
    protected bool hasDisplayedAchievements;
    /// <summary>
    /// Sampled when the page is shown; when true, dismissal is delayed by one second.
    /// </summary>
    protected bool hasQueuedAchievements;

    public void Awake()
    {
        hasDisplayedAchievements = false;

        // In demo mode the restart button replaces Continue, and both call Continue(), so the
        // action reported is the same.
        if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
        {
            if (ContinueButton != null)
            {
                ContinueButton.gameObject.SetActive(false);
            }

            if (RestartDemoButton != null)
            {
                RestartDemoButton.gameObject.SetActive(true);
                RestartDemoButton.OnInteract += Continue;
            }
        }
        else
        {
            if (RestartDemoButton != null)
            {
                RestartDemoButton.gameObject.SetActive(false);
            }

            if (ContinueButton != null)
            {
                ContinueButton.gameObject.SetActive(true);
                ContinueButton.OnInteract += Continue;
            }
        }

        if (RetryButton != null)
        {
            RetryButton.OnInteract += Retry;
        }

        if (Stamp != null)
        {
            Stamp.SetActive(false);
        }
    }

    public virtual void DebugShowResultsPage()
    {
        Stamp.SetActive(false);
        ShowResultsPage((action) => { }, 0);
    }

    public virtual void ShowResultsPage(OnDismissEvent onDismiss, float delayBeforeInteractionAllowed)
    {
        this.onDismiss = onDismiss;

        hasQueuedAchievements = AbstractServices.Instance.HasQueuedAchievements();
        
        if (delayBeforeInteractionAllowed <= 0)
        {
            SetupSelectable();
        }
        else
        {
            // The animation starts at once either way; only input focus on the buttons waits for
            // the delay.
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(delayBeforeInteractionAllowed, () =>
            {
                SetupSelectable();
            }));
        }

        // Unity runs the coroutine up to its first yield before StartCoroutine returns, so
        // subclass text is set before this method ends.
        displayRoutine = StartCoroutine(DisplayCoroutine());
    }

    protected void SetupSelectable()
    {
        if (RetryButton != null)
        {
            // Slot 1 holds Retry and becomes the default; slot 0 is filled below with Continue or
            // Restart Demo.
            BombBinder.Selectable.Children = new Selectable[2];
            BombBinder.Selectable.DefaultSelectableIndex = 1;
            BombBinder.Selectable.Children[1] = RetryButton;
            RetryButton.Parent = BombBinder.Selectable;
            RetryButton.Init();
        }
        else
        {
            BombBinder.Selectable.Children = new Selectable[1];
        }

        if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
        {
            BombBinder.Selectable.Children[0] = RestartDemoButton;
            RestartDemoButton.Parent = BombBinder.Selectable;
            RestartDemoButton.Init();
            // In demo mode this overrides Retry as the default.
            BombBinder.Selectable.DefaultSelectableIndex = 0;
        }
        else
        {
            BombBinder.Selectable.Children[0] = ContinueButton;
            ContinueButton.Parent = BombBinder.Selectable;
            ContinueButton.Init();
        }

        KTInputManager.Instance.RootSelectable = BombBinder.Selectable;
        KTInputManager.Instance.SelectRootDefault();
    }

    protected abstract IEnumerator DisplayCoroutine();

    public bool Continue()
    {
        return ButtonPressed(UserAction.Continue);
    }

    public bool Retry()
    {
        return ButtonPressed(UserAction.Retry);
    }

    protected void OnDisplayRoutineComplete()
    {
        if (!hasDisplayedAchievements)
        {
            StatsManager.Instance.DisplayNewAchievements();
            hasDisplayedAchievements = true;
        }

        // Runs on every completion, whether the animation finished or was skipped.
        StartCoroutine(Util.PerformDelegateAfterDelayRoutine(.5f, () =>
        {
            if (Leaderboard != null)
            {
                Leaderboard.TryDisplayLeaderboard();
            }
        }));
    }

    protected abstract void ImmediatelyShow();

    public bool ButtonPressed(UserAction action)
    {
        // Null means the animation ended or was already skipped, so this press is a real choice.
        if (displayRoutine == null)
        {
            KTInputManager.Instance.RootSelectable = null;

            if (onDismiss != null)
            {
                if (hasQueuedAchievements)
                {
                    // When achievements are queued, the callback runs one second later.
                    StartCoroutine(Util.PerformDelegateAfterDelayRoutine(1, () =>
                    {
                        onDismiss(action);
                        onDismiss = null;
                    }));
                }
                else
                {
                    onDismiss(action);
                    onDismiss = null;
                }
            }
        }
        else
        {
            // A press during the animation stops it, reveals everything at once and runs the
            // completion steps instead of dismissing.
            StopCoroutine(displayRoutine);
            displayRoutine = null;
            ImmediatelyShow();
            OnDisplayRoutineComplete();

            Selectable rootSel = KTInputManager.Instance.RootSelectable;
            // The input root stays null for 0.2 seconds and is then restored with its default
            // reselected, so presses in that gap reach no button.
            KTInputManager.Instance.RootSelectable = null;

            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(0.2f, () =>
            {
                KTInputManager.Instance.RootSelectable = rootSel;
                KTInputManager.Instance.SelectRootDefault();
            }));
        }

        return false;
    }

    /// <summary>
    /// Prepends the button at index 0 and shifts the others right, so the default index and row
    /// length each rise by one. For example, children [Continue, Retry] with default 1 become [new,
    /// Continue, Retry] with default 2.
    /// </summary>
    public void AddSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract)
    {
        Selectable[] newChildren = new Selectable[BombBinder.Selectable.Children.Length + 1];
        newChildren[0] = selectable;
        selectable.Parent = BombBinder.Selectable;
        for (int i = 1; i < newChildren.Length; i++)
        {
            newChildren[i] = BombBinder.Selectable.Children[i - 1];
        }
        BombBinder.Selectable.Children = newChildren;
        BombBinder.Selectable.DefaultSelectableIndex++;
        BombBinder.Selectable.ChildRowLength++;
        BombBinder.Selectable.Init();
        selectable.SelectableArea.ActivateSelectableArea();
        selectable.OnInteract += onInteract;
    }

    public void RemoveSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract)
    {
        // Removes only when the button is still at index 0, matching AddSelectable; otherwise
        // nothing changes, including the handler.
        if (BombBinder.Selectable.Children[0] == selectable)
        {
            selectable.OnInteract -= onInteract;

            Selectable[] newChildren = new Selectable[BombBinder.Selectable.Children.Length - 1];
            for (int i = 0; i < newChildren.Length; i++)
            {
                newChildren[i] = BombBinder.Selectable.Children[i + 1];
            }
            BombBinder.Selectable.Children = newChildren;
            BombBinder.Selectable.DefaultSelectableIndex--;
            BombBinder.Selectable.ChildRowLength--;
            BombBinder.Selectable.Init();
        }
    }
}
