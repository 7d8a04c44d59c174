/*
 * Runs the menu screens as a stack. LoadScreen creates screens from prefabs on demand and caches
 * them in preloadedScreens. TransitionToScreen takes a screen out of the cache and either pushes
 * it, after sinking every current screen one depth deeper, or swaps it with the top screen, while
 * PopScreen removes the top screen and raises the rest. Each transition takes selection from the
 * old top and gives it to the screen on top once all animations report back, counted through two
 * shared fields. Instance is a static reference set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Utility;
using Assets.Scripts.Progression;

public class MenuManager : MonoBehaviour 
{

    [Tooltip("Index 0 should always be 1, others increasingly smaller down to 0")]
    public float[] StackTransparencySteps;
    [Tooltip("Index 0 should always be Vector3.zero.")]
    public Vector3[] StackLocalPositionSteps;
    [Tooltip("Index 0 should always be 0. To get a higher depth behind lower depths, use negative offsets.")]
    public int[] StackRenderQueueOffsets;

    public float StackMoveDuration = 0.5f;

    public VerificationScreen VerificationScreenPrefab;
    public LearnMoreScreenVR LearnMoreScreenVRPrefab;
    public LearnMoreScreenNonVR LearnMoreScreenNonVRPrefab;
    public ControlsScreen ControlsScreenPrefab;
    public ControlsTutorialIntro ControlsTutorialIntroPrefab;
    public ControlsTutorialScreen ControlsTutorialScreenPrefab;
    public ControlsTutorialComplete ControlsTutorialCompletePrefab;
    public DossierTitleMenuScreen DossierTitleMenuScreenPrefab;

    public enum ScreenType {
        None,
        VerificationScreen,
        LearnMoreScreen,
        ControlsScreen,
        ControlsTutorialIntro,
        ControlsTutorialScreen,
        ControlsTutorialComplete,
        DossierMenuScreen
    }

    public enum TransitionType
    {
        Push,
        Swap,
    }

    public delegate void OnComplete(System.Action onComplete);

    public static MenuManager Instance
    {
        get;
        protected set;
    }

    /// <summary>
    /// Cache of loaded, inactive screens by type. A null entry means the screen was handed out, so
    /// it must be instantiated again.
    /// </summary>
    protected Dictionary<ScreenType, MenuScreen> preloadedScreens;
    /// <summary>
    /// The top of the stack is the screen with input. Stack enumerates from top to bottom, and the
    /// depth loops rely on that order.
    /// </summary>
    protected Stack<MenuScreen> screenStack;

    public Animator CameraAnimator;

    private void Awake()
    {
        Instance = this;
        screenStack = new Stack<MenuScreen>();
        preloadedScreens = new Dictionary<ScreenType, MenuScreen>();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public MenuScreen LoadScreen(ScreenType screen)
    {
        // A missing key and a null entry both lead to a fresh instance, while ScreenType.None
        // skips instantiation and returns null.
        MenuScreen loadScreen = (preloadedScreens.ContainsKey(screen) ? preloadedScreens[screen] : null);
        if (loadScreen == null && screen != ScreenType.None)
        {

            switch (screen)
            {
                case ScreenType.VerificationScreen:
                    loadScreen = Instantiate(Instance.VerificationScreenPrefab);
                    break;
                case ScreenType.LearnMoreScreen:
                    // The overview screen has a VR prefab and a non-VR prefab, and the platform
                    // picks one at load time.
                    if(AbstractPlatformUtil.Instance.IsVRMode()) {
                        loadScreen = Instantiate<LearnMoreScreenVR>(Instance.LearnMoreScreenVRPrefab);
                    }
                    else {
                        loadScreen = Instantiate<LearnMoreScreenNonVR>(Instance.LearnMoreScreenNonVRPrefab);
                    }
                    break;
                case ScreenType.ControlsScreen:
                    loadScreen = Instantiate(Instance.ControlsScreenPrefab);
                    break;
                case ScreenType.ControlsTutorialIntro:
                    loadScreen = Instantiate(Instance.ControlsTutorialIntroPrefab);
                    break;
                case ScreenType.ControlsTutorialScreen:
                    loadScreen = Instantiate(Instance.ControlsTutorialScreenPrefab);
                    break;
                case ScreenType.ControlsTutorialComplete:
                    loadScreen = Instantiate(Instance.ControlsTutorialCompletePrefab);
                    break;
                case ScreenType.DossierMenuScreen:
                    loadScreen = Instantiate(Instance.DossierTitleMenuScreenPrefab);
                    break;
            }

            // A new screen is loaded and kept inactive until a transition shows it.
            loadScreen.Load();
            loadScreen.gameObject.SetActive(false);
            preloadedScreens[screen] = loadScreen;
        }

        return loadScreen;
    }

    public void UnloadScreens() {
        foreach(MenuScreen screen in preloadedScreens.Values) {
            if(screen != null) {
                // Null entries are skipped, so screens already handed out to the stack are not
                // destroyed here.
                Destroy(screen.gameObject);
            }
        }
        preloadedScreens.Clear();
    }

    public void TransitionToScreen(ScreenType screen, TransitionType transitionType, System.Action onComplete = null)
    {
        MenuScreen loadScreen = LoadScreen(screen);
        // Clearing the cache entry hands the screen over to the stack. A later load of the same
        // type then makes a new instance instead of reusing one that may be on screen.
        preloadedScreens[screen] = null;
        TransitionToScreen(loadScreen, transitionType, onComplete);
    }

    protected void TransitionToScreen(MenuScreen screen, TransitionType transitionType, System.Action onComplete = null)
    {

        // The screen is kept hidden until the enter step activates it.
        if (screen != null)
            screen.gameObject.SetActive(false);

        if (screenStack.Count > 0)
        {
            // The old top loses input at once, and no screen gets selection until
            // changeCompleteDel runs.
            screenStack.Peek().ReleaseSelection();
        }

        // Gives selection to whatever is on top after the change, which is the new screen if one
        // was entered, and then runs the caller's callback.
        System.Action changeCompleteDel = delegate
        {
            if (screenStack.Count > 0)
            {
                screenStack.Peek().SetupSelection();
            }
            if (onComplete != null)
                onComplete();
        };

        System.Action enterDel = delegate
        {
            if (screen != null)
            {
                // Pushing, parenting and activation wait one update. The screen is then placed at
                // the manager's origin with unit scale.
                StartCoroutine(Util.PerformDelegateAfterNextUpdate(delegate
                {
                    screenStack.Push(screen);

                    screen.transform.parent = transform;
                    screen.transform.localPosition = Vector3.zero;
                    screen.transform.localScale = Vector3.one;
                    screen.gameObject.SetActive(true);

                    screen.EnterScreen(changeCompleteDel);
                    // Render queue offset components are added after the screen is active and on
                    // the stack.
                    PrepareRenderQueueOffsets(screen.transform);
                }
                ));
            }
            else
            {
                changeCompleteDel();
            }
        };

        // Counts MoveToDepth completions during a push, and the new screen enters only after the
        // last one has reported.
        System.Action animationCompleteDel = delegate
        {
            stackChangeOnCompleteCurrentCount++;
            if (stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount)
            {
                enterDel();
            }
        };

        if (screenStack.Count != 0)
        {
            // First move every screen to its new pos
            switch (transitionType)
            {
                case TransitionType.Push:
                    stackChangeOnCompleteCurrentCount = 0;
                    // With three screens stacked the target is 3: the top moves to depth 1, the
                    // next to depth 2 and the bottom to depth 3.
                    stackChangeOnCompleteTargetCount = screenStack.Count;

                    screenStack.Peek().Pause();

                    int stackDepth = 0;
                    foreach (MenuScreen pushScreen in screenStack)
                    {
                        stackDepth++;
                        pushScreen.MoveToDepth(stackDepth, animationCompleteDel);
                    }
                    break;
                case TransitionType.Swap:
                    // A swap leaves the lower screens where they are. Only the top screen leaves,
                    // and the new screen enters once it is gone.
                    screenStack.Pop().LeaveScreen(delegate
                    {
                        enterDel();
                    }, true);
                    break;
            }
        }
        else
        {
            // On an empty stack the new screen enters at once, whether the transition is a push or
            // a swap.
            enterDel();
        }
    }

    /// <summary>
    /// These fields are shared by push and pop, and each of them resets both fields before starting
    /// its animations.
    /// </summary>
    protected int stackChangeOnCompleteTargetCount;
    protected int stackChangeOnCompleteCurrentCount;

    public virtual MenuScreen PopScreen(System.Action onComplete = null)
    {
        MenuScreen oldScreen = null;

        // With zero or one screen, popping is a swap with nothing. The top screen, if any, leaves,
        // changeCompleteDel then finds an empty stack, and only onComplete runs.
        if (screenStack.Count < 2)
        {
            if (screenStack.Count == 1)
            {
                oldScreen = screenStack.Peek();
            }
            TransitionToScreen((MenuScreen) null, TransitionType.Swap, onComplete);
        }
        else
        {
            // Every remaining screen reports once. With 3 stacked, the top is popped and 2 remain,
            // which move to depths 0 and 1; when both finish, the new top gets selection.
            stackChangeOnCompleteTargetCount = (screenStack.Count - 1);
            stackChangeOnCompleteCurrentCount = 0;

            System.Action changeCompleteDel = delegate
            {
                stackChangeOnCompleteCurrentCount++;
                if (stackChangeOnCompleteCurrentCount == stackChangeOnCompleteTargetCount)
                {
                    if (screenStack.Count > 0)
                    {
                        screenStack.Peek().SetupSelection();
                    }
                    if (onComplete != null)
                        onComplete();
                }
            };

            oldScreen = screenStack.Pop();
            oldScreen.ReleaseSelection();
            // The lower screens start rising only after the popped screen has finished leaving.
            oldScreen.LeaveScreen(delegate
            {
                int stackDepth = 0;
                foreach (MenuScreen lowerScreen in screenStack)
                {
                    // Copied into a local so that each callback refers to its own screen.
                    MenuScreen screenCopy = lowerScreen;
                    // Only the screen reaching depth 0 is resumed, since it becomes the new top.
                    bool resume = stackDepth == 0;
                    lowerScreen.MoveToDepth(stackDepth, delegate
                        {
                            if(resume) {
                                screenCopy.Resume();
                            }
                            changeCompleteDel();
                        });
                    stackDepth++;
                }
            }, true);
        }

        return oldScreen;
    }

    public void Cleanup() {
        // Remove unmanaged screens
        while(screenStack.Count > 0) {
            // Each stacked screen is popped, releases selection and leaves with no callback,
            // before the cached screens are destroyed.
            MenuScreen screen = screenStack.Pop();
            screen.ReleaseSelection();
            screen.LeaveScreen(null, false);
        }

        // Unload managed screens
        UnloadScreens();

        // Cleanup managed assets
        Resources.UnloadUnusedAssets();
    }

    // Recursively prepares render queue offset scripts to match the depth of currently pushed menus
    protected static void PrepareRenderQueueOffsets(Transform t)
    {
        // An object with ExcludeFromRenderQueueOffset or Highlightable is skipped together with
        // all its children, because the recursion happens only inside this check.
        if (t.GetComponent<ExcludeFromRenderQueueOffset>() == null && t.GetComponent<Highlightable>() == null)
        {
            if (t.GetComponent<Renderer>() != null)
            {
                RenderQueueOffeset renderOffset = t.GetComponent<RenderQueueOffeset>();
                if (renderOffset == null)
                {
                    // The component is added only where a renderer exists and none is present yet,
                    // so repeated calls never add duplicates.
                    t.gameObject.AddComponent<RenderQueueOffeset>();
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                PrepareRenderQueueOffsets(t.GetChild(i));
            }
        }
    }

    public static bool WasIncorrectInput(bool includeAction2)
    {
        // True if any of these controller buttons went down this frame.
        bool returnVal = KTInputManager.CurrentDevice.Action3.WasPressed || KTInputManager.CurrentDevice.Action4.WasPressed
           || KTInputManager.CurrentDevice.LeftTrigger.WasPressed || KTInputManager.CurrentDevice.RightTrigger.WasPressed
           || KTInputManager.CurrentDevice.LeftBumper.WasPressed || KTInputManager.CurrentDevice.RightBumper.WasPressed;

        if (includeAction2)
        {
            // Action2 counts as incorrect input only when the caller asks for it, as on the
            // overview's first showing.
            returnVal = returnVal || KTInputManager.CurrentDevice.Action2.WasPressed;
        }

        return returnVal;
    }

    public void SetCameraAnimationTarget(int target)
    {
        // Does nothing without an animator; otherwise the value goes to the animator's Holdable
        // integer parameter.
        if (CameraAnimator != null)
        {
            CameraAnimator.SetInteger("Holdable", target);
        }
    }
}
