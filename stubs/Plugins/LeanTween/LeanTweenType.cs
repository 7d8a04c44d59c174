// Stand-in for LeanTween's LeanTweenType: the easing curves the game names.
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeOutQuint,
    easeInOutSine,
    easeOutBounce,
    punch
}
