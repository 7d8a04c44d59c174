// Stand-in for LeanTween (the tweening plug-in): value, move, rotate and scale tweens that run over
// game time after the behaviours' Update each frame, with the easing curves the game names, update
// and completion callbacks, delays, pause/resume and cancelling.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    static LeanTween()
    {
        EngineLoop.AfterUpdate += Update;
        EngineLoop.OnReset += delegate
        {
            tweens.Clear();
            lastId = 0;
        };
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr tween = Add(gameObject, time, null, null, new[] { from, 0f, 0f, 0f }, new[] { to, 0f, 0f, 0f });
        tween.onUpdateFloat = callOnUpdate;
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        return Add(gameObject, time, null, null, LTDescr.FromColor(from), LTDescr.FromColor(to));
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, null, null, LTDescr.FromVector3(from), LTDescr.FromVector3(to)).setOnUpdate(callOnUpdate);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.position, v => t.position = v, null, LTDescr.FromVector3(to));
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, null, LTDescr.FromVector3(to));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), null, new[] { 0f, to, 0f, 0f });
    }

    /// <summary>
    /// Each Euler angle turns the short way round to its target.
    /// </summary>
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        LTDescr tween = Add(gameObject, time, () => t.localEulerAngles, v => t.localEulerAngles = v, null, LTDescr.FromVector3(to));
        tween.shortestAngles = true;
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, v => t.localScale = v, null, LTDescr.FromVector3(to));
    }

    /// <summary>
    /// Drops every tween on the object without calling its completion.
    /// </summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.gameObject, gameObject))
            {
                tween.cancel();
            }
        }
    }

    /// <summary>
    /// True while the tween waits out its delay, runs or is paused; false once completed or cancelled.
    /// </summary>
    public static bool isTweening(int uniqueId)
    {
        return tweens.Exists(t => t.uniqueId == uniqueId && !t.done);
    }

    private static LTDescr Add(GameObject gameObject, float time, Func<Vector3> readFrom, Action<Vector3> apply, float[] from, float[] to)
    {
        LTDescr tween = new LTDescr(++lastId, gameObject, time, readFrom, apply, from, to);
        tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        float deltaTime = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            // A tween whose object was destroyed is dropped.
            if (!tween.done && tween.gameObject == null)
            {
                tween.done = true;
            }
            if (!tween.done)
            {
                tween.Advance(deltaTime);
            }
        }
        tweens.RemoveAll(t => t.done);
    }
}
