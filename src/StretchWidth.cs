/*
 * Keeps the object's x scale equal to the screen's aspect ratio, setting it in Start and again on
 * each resolution change.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class StretchWidth : MonoBehaviour
{
    protected AbstractPlatformUtil abstractPlatformUtil;

    protected virtual void Start()
    {
        Position(Screen.width, Screen.height);
        AbstractPlatformUtil.Instance.OnResolutionChange += OnResolutionChange;
        // Cached so that OnDestroy unsubscribes from the same instance.
        abstractPlatformUtil = AbstractPlatformUtil.Instance;
    }

    protected virtual void OnDestroy()
    {
        if (abstractPlatformUtil != null)
        {
            abstractPlatformUtil.OnResolutionChange -= OnResolutionChange;
        }
    }

    protected void OnResolutionChange(int newScreenWidth, int newScreenHeight, bool fullScreen)
    {
        Position(newScreenWidth, newScreenHeight);
    }

    protected virtual void Position(int screenWidth, int screenHeight)
    {
        // A zero height is skipped, which keeps the previous scale; 1920x1080 sets x to 1.778, and
        // y and z keep their values.
        if (screenHeight != 0)
        {
            Vector3 localScale = transform.localScale;

            localScale.x = (float)screenWidth / (float)screenHeight;

            transform.localScale = localScale;
        }
    }

}
