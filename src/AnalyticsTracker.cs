/*
 * Measures how long one object stays focused and reports focus, strike and pass events through its
 * AnalyticsManager, using real time since startup. Call ObjectFocused first: lastFocused starts at
 * 0, so earlier calls measure from startup.
 */
using UnityEngine;

public class AnalyticsTracker
{
    private float timeElapsed;
    private float lastFocused;
    private AnalyticsManager manager;
    public string ObjectId;

    public AnalyticsTracker(AnalyticsManager aManager)
    {
        manager = aManager;
        timeElapsed = 0;
    }

    public void ObjectFocused()
    {
        lastFocused = Time.realtimeSinceStartup;
    }

    public void ObjectDefocused()
    {
        manager.PublishEvent("ObjectFocused", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
        // The span is added after publishing, so the reported total counts the current span
        // exactly once.
        timeElapsed += TimeFocused();
    }

    public void StrikeOccurred()
    {
        manager.PublishEvent("ObjectStrike", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
    }

    public void PassOccurred()
    {
        manager.PublishEvent("ObjectPass", ObjectId, 0, TimeFocused(), TimeElapsedTotal());
    }

    public float TimeElapsedTotal()
    {
        return timeElapsed + TimeFocused();
    }

    public float TimeFocused()
    {
        return (Time.realtimeSinceStartup - lastFocused);
    }
}
