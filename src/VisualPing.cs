using System;
using UnityEngine;

/// <summary>
/// This class requires a VertexColor component and a Renderer component to function.
/// This sets the default state of the object's renderer as disabled. Call "Ping" to enable it and start its animation.
/// </summary>
[RequireComponent(typeof(VertexColor))]
public class VisualPing : MonoBehaviour {
    // Scale information
    public Vector3 MaxScale;
    public float ScaleDuration;
    public float ScaleDelay;
    public LeanTweenType ScaleTweenType;

    // Fade information
    public float FadeDuration;
    public float FadeDelay;
    public LeanTweenType FadeTweenType;

    // Current animation state
    protected VertexColor vertexColour;
    protected LTDescr scaleAnim, fadeAnim;
    protected bool isPlaying;
    
    protected void Awake() {
        vertexColour = GetComponent<VertexColor>();
        // Hidden until Ping is called; the completion callback hides it again.
        GetComponent<Renderer>().enabled = false;
    }
    
    /// <summary>
    /// A ping already in progress ignores further calls, so overlapping pings never restart or
    /// stack the tweens.
    /// </summary>
    public void Ping(float baseDelay) {
        if (!isPlaying) {
            isPlaying = true;

            // Setup a function to call when all animations are complete
            int totalAnimationCount = 2;
            int animationCompleteCount = 0;

            // Both tweens report here; only when the second of the two finishes is the renderer
            // hidden and isPlaying cleared, whichever ends last.
            Action checkTotalCompleted = () => {
                animationCompleteCount++;
                if (animationCompleteCount >= totalAnimationCount) {
                    GetComponent<Renderer>().enabled = false;
                    scaleAnim = fadeAnim = null;
                    isPlaying = false;
                }
            };

            // Turn on the component
            GetComponent<Renderer>().enabled = true;

            // Configure scale animation
            transform.localScale = Vector3.zero;
            // Scale starts from zero each ping, so the object grows from nothing to MaxScale after
            // baseDelay plus ScaleDelay.
            scaleAnim = LeanTween.scale(gameObject, MaxScale, ScaleDuration).setDelay(baseDelay + ScaleDelay).setEase(ScaleTweenType).setOnComplete(checkTotalCompleted);

            // Configure fade animation
            vertexColour.VertColor = Color.white;
            // Fades alpha from 1 to 0 while keeping RGB white; the colour is pushed to VertexColor
            // on every update.
            fadeAnim = LeanTween.value(gameObject, Color.white, new Color(1, 1, 1, 0), FadeDuration).setDelay(baseDelay + FadeDelay).setEase(FadeTweenType).setOnComplete(checkTotalCompleted).setOnUpdateColor((Color newColour) => {
                vertexColour.VertColor = newColour;
            });
        }
    }
}
