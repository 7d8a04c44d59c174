/*
 * Runs the loading screen before gameplay. It blackens the scene lighting, fades in, then loads
 * the gameplay scene asynchronously with activation held back. Once loaded, the player can
 * continue early by click, Escape, any controller button or touchpad tap; otherwise it continues
 * when MinTotalLoadTime has passed. Continuing fades to black and only then lets the scene
 * activate.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Settings;
using BombGame;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameplayLoadingManager : MonoBehaviour {

    public string SceneName = "gameplayScene";
    public float FadeInTime = 1.0f;
    public float MinTotalLoadTime = 5.0f;
    public float FadeOutTime = 2.0f;

    protected AsyncOperation loadAsyncOperation;
    protected bool listenForContinue = false;
    protected bool isFinishingLoad = false;

    public void Start()
    {
        RenderSettings.ambientIntensity = 1;
        RenderSettings.ambientLight = Color.black;
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
        RenderSettings.skybox = null;
        RenderSettings.fog = false;
        Camera.main.backgroundColor = Color.black;
        ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, FadeInTime, false, (VoidDelegate)FadeInComplete);
    }

    protected void FadeInComplete()
    {
        StartCoroutine(LoadScene());
    }

    protected IEnumerator LoadScene()
    {
        yield return 0;

        float startTime = Time.realtimeSinceStartup;
        loadAsyncOperation = Application.LoadLevelAsync(SceneName);
        // With activation disabled, Unity reports progress only up to 0.9, which is why the loop
        // below waits for 0.9 rather than 1.
        loadAsyncOperation.allowSceneActivation = false;

        while (loadAsyncOperation.progress < 0.9f)
        {
            yield return 0;
        }

        LoadingOverlay.Instance.Disable();
        listenForContinue = true;

        if (KTInputManager.Instance.TouchpadControls != null)
        {
            KTInputManager.Instance.TouchpadControls.OnTapDown += HandleContinueTap;
        }

        float loadTime = Time.realtimeSinceStartup - startTime;
        // E.g. a 2 s load with MinTotalLoadTime 5 waits 3 s more; a 6 s load continues at once.
        float timeLeft = MinTotalLoadTime - loadTime;

        if (timeLeft > 0)
        {
            yield return new WaitForSeconds(timeLeft);
        }
        LoadGameplayScene();
    }

    protected void HandleContinueTap()
    {
        LoadGameplayScene();
    }

    public void Update()
    {
        if (listenForContinue)
        {
            if ((Input.GetMouseButtonDown(0)) || (Input.GetKeyDown(KeyCode.Escape)) ||
				KTInputManager.CurrentDevice.AnyButton.WasPressed)
            {
                LoadGameplayScene();
            }
        }
    }

    public bool LoadGameplayScene()
    {
        // The flag makes repeated triggers, such as input plus the timer, start only one fade-out.
        if (!this.isFinishingLoad)
        {
            this.isFinishingLoad = true;
            this.listenForContinue = false;
            if (KTInputManager.Instance.TouchpadControls != null)
            {
                KTInputManager.Instance.TouchpadControls.OnTapDown -= HandleContinueTap;
            }
            LoadingOverlay.Instance.Enable();
            ScreenFaderUtil.StateChangeFader.FadeToBlack(FadeOutTime, true, (VoidDelegate)OnFadeComplete);
        }
        return false;
    }

    protected void OnFadeComplete()
    {
        // Activation waits for the fade, so the scene switch happens behind black.
        loadAsyncOperation.allowSceneActivation = true;
    }
}
