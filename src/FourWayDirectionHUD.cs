/*
 * Shows a background with four arrow indicators and fades them by material alpha. While Visible,
 * the background and the arrow matching Direction fade in toward FullAlpha and the other arrows
 * fade out; otherwise everything fades out. Start snaps all five to transparent, and each Update
 * then moves alpha one step at FadeSpeed per second.
 */
using UnityEngine;

public class FourWayDirectionHUD : MonoBehaviour
{
    public GameObject Background;

    public GameObject UpIndicator;

    public GameObject DownIndicator;

    public GameObject LeftIndicator;

    public GameObject RightIndicator;

    public bool Visible { get; set; }

    public BombGame.Direction Direction { get; set; }

    public float FadeSpeed = 1f;

    public float FullAlpha = 0.75f;

    /// <summary>
    /// Snapping without animation makes every part start fully transparent, whatever alpha its
    /// material was authored with.
    /// </summary>
    private void Start()
    {
        FadeOutRenderer(this.Background.GetComponent<Renderer>(), false);
        FadeOutRenderer(this.UpIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(this.DownIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(this.LeftIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(this.RightIndicator.GetComponent<Renderer>(), false);
    }

    private void Update()
    {
        if (Visible)
        {
            FadeInRenderer(this.Background.GetComponent<Renderer>(), true);
            // Only one arrow fades in at a time; a Direction value outside these four cases leaves
            // the arrows at their current alpha.
            switch (Direction)
            {
                case BombGame.Direction.Up:
                    FadeInRenderer(this.UpIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.DownIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.LeftIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.RightIndicator.GetComponent<Renderer>(), true);
                    break;
                case BombGame.Direction.Down:
                    FadeOutRenderer(this.UpIndicator.GetComponent<Renderer>(), true);
                    FadeInRenderer(this.DownIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.LeftIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.RightIndicator.GetComponent<Renderer>(), true);
                    break;
                case BombGame.Direction.Left:
                    FadeOutRenderer(this.UpIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.DownIndicator.GetComponent<Renderer>(), true);
                    FadeInRenderer(this.LeftIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.RightIndicator.GetComponent<Renderer>(), true);
                    break;
                case BombGame.Direction.Right:
                    FadeOutRenderer(this.UpIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.DownIndicator.GetComponent<Renderer>(), true);
                    FadeOutRenderer(this.LeftIndicator.GetComponent<Renderer>(), true);
                    FadeInRenderer(this.RightIndicator.GetComponent<Renderer>(), true);
                    break;
            }
        }
        else
        {
            // The background fades out together with the arrows when the HUD is hidden.
            FadeOutRenderer(this.Background.GetComponent<Renderer>(), true);
            FadeOutRenderer(this.UpIndicator.GetComponent<Renderer>(), true);
            FadeOutRenderer(this.DownIndicator.GetComponent<Renderer>(), true);
            FadeOutRenderer(this.LeftIndicator.GetComponent<Renderer>(), true);
            FadeOutRenderer(this.RightIndicator.GetComponent<Renderer>(), true);
        }
    }

    /// <summary>
    /// Lowers alpha toward 0, by FadeSpeed times the frame time when animating or straight to 0
    /// otherwise, clamping so it doesn't go negative.
    /// </summary>
    protected void FadeOutRenderer(Renderer theRenderer, bool animate = true)
    {
        Color color = theRenderer.material.color;
        // Skipping the write when already transparent avoids touching the material every frame
        // once the fade is done.
        if (color.a > 0)
        {
            if (animate)
            {
                // With FadeSpeed 1, a full fade from 0.75 takes 0.75 seconds; at 60 fps each frame
                // removes about 0.017.
                color.a -= FadeSpeed * Time.deltaTime;

                if (color.a < 0)
                {
                    color.a = 0;
                }
            }
            else
            {
                color.a = 0;
            }

            theRenderer.material.color = color;
        }
    }

    /// <summary>
    /// Mirrors FadeOutRenderer, raising alpha toward FullAlpha instead of 0 and capping there.
    /// </summary>
    protected void FadeInRenderer(Renderer theRenderer, bool animate = true)
    {
        Color color = theRenderer.material.color;
        if (color.a < FullAlpha)
        {
            if (animate)
            {
                // A large frame time can push alpha past FullAlpha, which the cap below pulls
                // back.
                color.a += FadeSpeed * Time.deltaTime;

                if (color.a > FullAlpha)
                {
                    color.a = FullAlpha;
                }
            }
            else
            {
                color.a = FullAlpha;
            }

            theRenderer.material.color = color;
        }
    }
}
