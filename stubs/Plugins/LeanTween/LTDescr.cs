// Stand-in for LeanTween's LTDescr: one running tween, with the chained setters the game calls.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject gameObject;
    internal bool done;
    internal bool shortestAngles;
    internal Action<float> onUpdateFloat;

    private readonly float time;
    private readonly Func<Vector3> readFrom;
    private readonly Action<Vector3> apply;
    private float[] from;
    private readonly float[] to;
    private readonly float[] current = new float[4];
    private float delay;
    private float passed;
    private bool started;
    private bool paused;
    private LeanTweenType ease = LeanTweenType.linear;
    private Action<Color> onUpdateColor;
    private Action<Vector3> onUpdateVector3;
    private Action onComplete;

    internal LTDescr(int uniqueId, GameObject gameObject, float time, Func<Vector3> readFrom, Action<Vector3> apply, float[] from, float[] to)
    {
        this.uniqueId = uniqueId;
        this.gameObject = gameObject;
        this.time = time;
        this.readFrom = readFrom;
        this.apply = apply;
        this.from = from;
        this.to = to;
    }

    public int uniqueId { get; private set; }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector3> onUpdate)
    {
        onUpdateVector3 = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateColor(Action<Color> onUpdate)
    {
        return setOnUpdate(onUpdate);
    }

    public void pause()
    {
        paused = true;
    }

    public void resume()
    {
        paused = false;
    }

    public void cancel()
    {
        done = true;
    }

    internal static float[] FromColor(Color c)
    {
        return new[] { c.r, c.g, c.b, c.a };
    }

    internal static float[] FromVector3(Vector3 v)
    {
        return new[] { v.x, v.y, v.z, 0f };
    }

    internal void Advance(float deltaTime)
    {
        if (paused)
        {
            // A paused tween holds its value but still reports it to its update callbacks.
            if (started)
            {
                CallUpdate();
            }
            return;
        }
        if (delay > 0f)
        {
            delay -= deltaTime;
            if (delay > 0f)
            {
                return;
            }
            deltaTime = -delay;
        }
        if (!started)
        {
            started = true;
            if (readFrom != null)
            {
                from = FromVector3(readFrom());
            }
            if (shortestAngles)
            {
                for (int i = 0; i < 3; i++)
                {
                    to[i] = from[i] + ((((to[i] - from[i]) % 360f) + 540f) % 360f - 180f);
                }
            }
        }
        passed += deltaTime;
        float t = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        float eased = Ease(ease, t);
        for (int i = 0; i < 4; i++)
        {
            current[i] = from[i] + (to[i] - from[i]) * eased;
        }
        if (apply != null)
        {
            apply(new Vector3(current[0], current[1], current[2]));
        }
        CallUpdate();
        if (t >= 1f && !done)
        {
            done = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    private void CallUpdate()
    {
        if (onUpdateFloat != null)
        {
            onUpdateFloat(current[0]);
        }
        if (onUpdateColor != null)
        {
            onUpdateColor(new Color(current[0], current[1], current[2], current[3]));
        }
        if (onUpdateVector3 != null)
        {
            onUpdateVector3(new Vector3(current[0], current[1], current[2]));
        }
    }

    private static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - (float)Math.Pow(1f - t, 3);
            case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case LeanTweenType.easeInOutSine: return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
            case LeanTweenType.easeOutBounce: return Bounce(t);
            // Rises to the target and swings back and forth around the start, settling there.
            case LeanTweenType.punch: return (float)Math.Sin(3 * Math.PI * t) * (1f - t);
            // Ease types not listed above run linearly in this stub, unlike LeanTween, which gives
            // each type its own curve.
            default: return t;
        }
    }

    private static float Bounce(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
