/*
 * Draws full-screen black fades for two lazily created, scene-persistent faders: a state-change
 * fader and a cosmetic fader. Each fader animates an overlay alpha in a coroutine.
 * OnCustomPostRender, called after a camera renders, draws one quad from whichever faders are
 * fading. When both fade, it uses the componentwise maximum of their colours. Starting a fade
 * stops the fader's running one, so the earlier callback never runs. The hold flag decides whether
 * the overlay keeps drawing once a fade ends.
 */
using UnityEngine;
using System.Collections;
using log4net;
using System;
using BombGame;

public class ScreenFaderUtil : MonoBehaviour
{
    static ILog logger = LogManager.GetLogger(typeof(ScreenFaderUtil));
    /// <summary>
    /// One material shared by both faders, created in the first Awake.
    /// </summary>
    static Material fadeMaterial = null;

    //*****************************
    // Delegates
    //*****************************

    public Action OnStartFadeToBlack;

    //*****************************
    // Private Variables
    //*****************************

    protected VoidDelegate lastOnComplete;

    //*****************************
    // Properties
    //*****************************

    public bool IsFading { get; protected set; }
    public Color CurrentColor { get; protected set; }

    //*****************************
    // Static singletons
    //*****************************

    static ScreenFaderUtil stateChangeFader = null;
    /// <summary>
    /// Created on first access as a new GameObject. OnDestroy clears the static, so the next access
    /// makes a fresh one.
    /// </summary>
    public static ScreenFaderUtil StateChangeFader
    {
        get
        {
            if (stateChangeFader == null)
            {
                stateChangeFader = new GameObject("ScreenFadeUtil_StateChange").AddComponent<ScreenFaderUtil>();
            }

            return stateChangeFader;
        }
    }

    static ScreenFaderUtil cosmeticFader = null;
    public static ScreenFaderUtil CosmeticFader
    {
        get
        {
            if (cosmeticFader == null)
            {
                cosmeticFader = new GameObject("ScreenFadeUtil_Cosmetic").AddComponent<ScreenFaderUtil>();
            }

            return cosmeticFader;
        }
    }

    void Awake()
    {
        // The fader persists across scene loads, so a held black overlay stays up while
        // Application.LoadLevel swaps scenes.
        DontDestroyOnLoad(this);

        if (fadeMaterial == null)
            fadeMaterial = new Material(Shader.Find("Transparent/Diffuse"));
    }

    void OnDestroy()
    {
        if (this == stateChangeFader)
            stateChangeFader = null;

        else if (this == cosmeticFader)
            cosmeticFader = null;
    }

    static void DrawQuad(Color color)
    {
        // Only depth is cleared, so scene geometry cannot hide the overlay and the colour already
        // rendered stays beneath it.
        GL.Clear(true, false, Color.black);

        fadeMaterial.color = color;
        fadeMaterial.SetPass(0);
        GL.PushMatrix();
        // The orthographic projection maps 0 to 1 onto the whole viewport, so the quad covers the
        // screen.
        GL.LoadOrtho();
        GL.Color(fadeMaterial.color);
        GL.Begin(GL.QUADS);
        GL.Vertex3(0, 0, -12);
        GL.Vertex3(0, 1, -12);
        GL.Vertex3(1, 1, -12);
        GL.Vertex3(1, 0, -12);
        GL.End();
        GL.PopMatrix();
    }

    public static void OnCustomPostRender()
    {
        // Taking the per-channel maximum means the darker overlay wins. Alphas of 0.3 and 0.8 draw
        // at 0.8.
        if (StateChangeFader.IsFading && CosmeticFader.IsFading)
        {
            Color newColor;

            Color stateChangeFaderColor = StateChangeFader.CurrentColor;
            newColor = new Color(Mathf.Max(stateChangeFaderColor.r, CosmeticFader.CurrentColor.r),
                            Mathf.Max(StateChangeFader.CurrentColor.g, CosmeticFader.CurrentColor.g),
                            Mathf.Max(StateChangeFader.CurrentColor.b, CosmeticFader.CurrentColor.b), Mathf.Max(StateChangeFader.CurrentColor.a, CosmeticFader.CurrentColor.a));
            DrawQuad(newColor);
        }
        else if (StateChangeFader.IsFading)
        {
            DrawQuad(StateChangeFader.CurrentColor);
        }
        else if (CosmeticFader.IsFading)
        {
            DrawQuad(CosmeticFader.CurrentColor);
        }
    }

    public void FadeToBlack(float fadeDuration, bool hold, VoidDelegate onComplete)
    {
        // Starts from the current colour, so interrupting a fade-in continues from the alpha
        // reached so far.
        Fade(CurrentColor, Color.black, fadeDuration, hold, onComplete);

        if (OnStartFadeToBlack != null)
            OnStartFadeToBlack();
    }

    public void FadeIn(Color fromColor, float fadeDuration, bool hold, VoidDelegate onComplete)
    {
        // Fades to fully transparent black.
        Fade(fromColor, new Color(0.0f, 0.0f, 0.0f, 0.0f), fadeDuration, hold, onComplete);
    }

    protected void Fade(Color fromColor, Color toColor, float fadeDuration, bool hold, VoidDelegate onComplete)
    {
        if (lastOnComplete != null)
        {
            logger.ErrorFormat("Starting a fade but lastOnComplete is not null! The delegate you're relying on just got pre-empted! {0}", lastOnComplete);
        }

        // Cancels the running fade; its onComplete is never invoked.
        StopAllCoroutines();
        // With zero or negative duration the target colour is applied at once. The routine then
        // starts with from equal to to.
        if (fadeDuration <= 0.0f)
        {
            SetFade(toColor);
            fromColor = toColor;
        }
        StartCoroutine(FadeRoutine(fromColor, toColor, fadeDuration, hold, onComplete));
    }

    protected void SetFade(Color color)
    {
        IsFading = true;
        CurrentColor = color;
    }

    /// <summary>
    /// Progress i rises by deltaTime/fadeDuration each frame, so a 2 s fade at 60 fps takes about
    /// 120 frames. Only alpha is interpolated; RGB is always black until toColor is applied at the
    /// end.
    /// </summary>
    protected IEnumerator FadeRoutine(Color fromColor, Color toColor, float fadeDuration, bool hold, VoidDelegate onComplete = null)
    {
        CurrentColor = fromColor;
        IsFading = true;

        float i = 0.0f;
        while (i <= 1.0f)
        {
            float newA = Mathf.Lerp(fromColor.a, toColor.a, i);

            if (newA <= 0.0f)
                IsFading = false;

            SetFade(new Color(0.0f, 0.0f, 0.0f, newA));

            // With a duration of 0, a positive deltaTime gives infinity, so the loop exits after
            // one frame.
            i += Time.deltaTime / fadeDuration;
            yield return 0;
        }

        CurrentColor = toColor;
        // After the last step, hold true keeps drawing toColor and false stops drawing.
        IsFading = hold;

        if (onComplete != null)
        {
            onComplete();
        }
    }
}
