/// <summary>
/// Slides the object into place: it jumps to its resting local position plus RelativeStartPosition,
/// then a LeanTween move carries it back to the resting position. The running tween is kept so that
/// Pause, Resume and CancelAndComplete can act on it.
/// </summary>
public class MenuAnimateInLocalPositionDefaultEase : MenuAnimateInLocalPosition
{
    protected LTDescr tween;

    [UnityEngine.Tooltip("Toggle to always animate in from the position this object had at Awake(), rather than its current position")]
    public bool AlwaysAnimateFromInitialPosition;
    protected UnityEngine.Vector3 startingLocalPosition;
    private UnityEngine.Vector3 finishPosition;

    

    public void Awake()
    {
        startingLocalPosition = transform.localPosition;
    }

    public override void AnimateIn(System.Action onComplete)
    {
        base.AnimateIn(onComplete);
        // For example, a resting position of (0,0,0) and a RelativeStartPosition of (0,-100,0)
        // start the object at (0,-100,0) and move it up to the origin.
        UnityEngine.Vector3 standardLocalPosition = AlwaysAnimateFromInitialPosition ? startingLocalPosition : transform.localPosition;
        finishPosition = standardLocalPosition;
        UnityEngine.Vector3 startPosition = standardLocalPosition + RelativeStartPosition;
        transform.localPosition = startPosition;
        tween = LeanTween.moveLocal(gameObject, finishPosition, InDuration).setDelay(InDelay).setEase(TweenType).setOnComplete(()=>{
            // Clearing the tween makes later Pause and Resume calls do nothing.
            tween = null;
            this.TweenCompleted();
        });
    }

    public override void Pause()
    {
        if(tween != null) tween.pause();
    }

    public override void Resume()
    {
        if(tween != null) tween.resume();
    }

    public override void CancelAndComplete()
    {
        if(tween != null && LeanTween.isTweening(tween.uniqueId)) tween.cancel();
        // The object snaps to the end point only when a tween was started, but TweenCompleted is
        // called either way.
        if(tween != null) transform.localPosition = finishPosition;
        tween = null;
        TweenCompleted();
    }
}
