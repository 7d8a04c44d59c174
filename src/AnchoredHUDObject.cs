/*
 * Places a HUD object at one of nine anchor points by rewriting its local x and y, and places it
 * again when the platform util reports a resolution change or a title-safe change. Start does the
 * first placement and subscribes to both events, and OnDestroy unsubscribes them. All the anchor
 * math lives in Position, which subclasses may override.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class AnchoredHUDObject : MonoBehaviour
{
    public enum VertAnchor
    {
        Top,
        Middle,
        Bottom
    }

    public enum HorizAnchor
    {
        Left,
        Center,
        Right
    }

    public VertAnchor VerticalAnchor;
    public HorizAnchor HorizontalAnchor;

    [Tooltip("Moves the object inwards to respect a platform's title safe region. For example, moves in from the side by 5% on PS4.")]
    public bool RespectPlatformTitleSafe;

    protected AbstractPlatformUtil abstractPlatformUtil;

    /// <summary>
    /// Returns how much wider than square the screen is, measured in screen heights: 1920x1080
    /// gives 840 / 1080 ≈ 0.778.
    /// </summary>
    protected float ExtraWidth(int screenWidth, int screenHeight)
    {
        return (float)(screenWidth - screenHeight) / (float)screenHeight;
    }

    protected virtual void Start()
    {
        Position(Screen.width, Screen.height);
        AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
        AbstractPlatformUtil.Instance.OnTitleSafePercentageChange += OnTitleSafeChange;
        // Cached after subscribing so that OnDestroy removes the handlers from the same instance;
        // if Start never ran, this stays null and OnDestroy does nothing.
        abstractPlatformUtil = AbstractPlatformUtil.Instance;
    }

    protected virtual void OnDestroy()
    {
        if (abstractPlatformUtil != null)
        {
            abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
            abstractPlatformUtil.OnTitleSafePercentageChange -= OnTitleSafeChange;
        }
    }
    
    protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
    {
        Position(newScreenWidth, newScreenHeight);
    }

    protected void OnTitleSafeChange()
    {
        Position(Screen.width, Screen.height);
    }

    protected virtual void Position(int screenWidth, int screenHeight)
    {
        Vector3 localPosition = transform.localPosition;

        switch (VerticalAnchor)
        {
            case VertAnchor.Top:
                localPosition.y = 0.5f;
                break;
            case VertAnchor.Middle:
                localPosition.y = 0f;
                break;
            case VertAnchor.Bottom:
                localPosition.y = -0.5f;
                break;
        }

        switch (HorizontalAnchor)
        {
            case HorizAnchor.Left:
                // -0.5 - extra/2 equals -width/(2*height): for 1920x1080 that is -0.5 - 0.389 =
                // -0.889, half the aspect ratio. So left and right sit at ±aspect/2, while top and
                // bottom sit at ±0.5.
                localPosition.x = -0.5f - ExtraWidth(screenWidth, screenHeight) / 2f;
                break;
            case HorizAnchor.Center:
                localPosition.x = 0f;
                break;
            case HorizAnchor.Right:
                localPosition.x = 0.5f + ExtraWidth(screenWidth, screenHeight) / 2f;
                break;
        }

        // Multiplying both coordinates by the title-safe fractions pulls the anchor toward the
        // center; z keeps its current value throughout.
        if (RespectPlatformTitleSafe)
        {
            Vector2 titleSafe = AbstractPlatformUtil.Instance.GetTitleSafePercentage();
            localPosition.x = localPosition.x * titleSafe.x;
            localPosition.y = localPosition.y * titleSafe.y;
        }

        transform.localPosition = localPosition;
    }
}
