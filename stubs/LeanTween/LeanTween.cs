// Stand-in for the LeanTween tweening library: a small working replacement written from the calls in
// src/, not the library. Each tween reads its start value when it starts (after its delay), moves
// linearly to the end value over its time (scaled time, or unscaled with setUseEstimatedTime(true)),
// calls setOnUpdate every frame and setOnComplete at the end. Tweens run after the coroutines of each
// frame (Host.AfterCoroutines); a tween whose object was destroyed stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only two of the library's many ease types are defined here.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInOutBounce
}

public class LTDescr
{
    public int id;
    internal GameObject target;
    internal bool hasTarget, unscaled, started, pingPong, clamp, removed;
    internal float time, delay, passed;
    internal string kind;
    internal Func<Func<float, float>> begin;
    internal Func<float, float> apply;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> action)
    {
        onUpdate = action;
        return this;
    }

    public LTDescr setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool value)
    {
        unscaled = value;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        clamp = true;
        return this;
    }

    // Easing curves are all linear here.
    public LTDescr setEase(LeanTweenType type)
    {
        return this;
    }

    /// <summary>
    /// This and the ease setters below leave the tween unchanged, where the library sets the named
    /// curve.
    /// </summary>
    public LTDescr setEaseInOutBack()
    {
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        return this;
    }

    public LTDescr setEaseOutCubic()
    {
        return this;
    }

    public LTDescr setEaseInBounce()
    {
        return this;
    }

    public LTDescr setEaseOutBounce()
    {
        return this;
    }

    // Advances the tween; false once it has ended.
    internal bool Step()
    {
        if (hasTarget && target == null)
        {
            return false;
        }
        float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return true;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            apply = begin();
        }
        else if (dt <= 0f)
        {
            return true;
        }
        passed += dt;
        float r = time > 0f ? passed / time : 1f;
        bool end = !pingPong && !clamp && r >= 1f;
        float t = end ? 1f : pingPong ? (r % 2f <= 1f ? r % 2f : 2f - r % 2f) : clamp ? r % 1f : r;
        float reported = apply(t);
        onUpdate?.Invoke(reported);
        if (end)
        {
            onComplete?.Invoke();
        }
        return !end;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LeanTween()
    {
        Host.AfterCoroutines += Update;
        Host.Resetting += () => tweens.Clear();
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.removed)
            {
                continue;
            }
            bool alive;
            try
            {
                alive = d.Step();
            }
            catch (Exception e)
            {
                Engine.Report(e);
                alive = false;
            }
            if (!alive)
            {
                d.removed = true;
                tweens.Remove(d);
            }
        }
    }

    // Adds a tween; begin reads the start values and returns the function that applies a ratio
    // (0..1) and gives the value passed to setOnUpdate.
    internal static LTDescr Add(GameObject target, bool hasTarget, float time, Func<Func<float, float>> begin)
    {
        LTDescr d = new LTDescr { id = ++lastId, target = target, hasTarget = hasTarget, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    internal static void Remove(Predicate<LTDescr> match)
    {
        foreach (LTDescr d in tweens)
        {
            if (match(d))
            {
                d.removed = true;
            }
        }
        tweens.RemoveAll(match);
    }

    internal static float Lerp(float a, float b, float t)
    {
        return t >= 1f ? b : a + (b - a) * t;
    }

    internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
    }

    internal static Color Lerp(Color a, Color b, float t)
    {
        return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }

    // The colour holders of an object and its children: sprites and UI graphics (or Texts only).
    internal static List<(Func<Color> get, Action<Color> set)> Paints(Transform t, bool textOnly)
    {
        var list = new List<(Func<Color>, Action<Color>)>();
        Collect(t, textOnly, list);
        return list;
    }

    static void Collect(Transform t, bool textOnly, List<(Func<Color>, Action<Color>)> list)
    {
        if (t == null)
        {
            return;
        }
        SpriteRenderer sr = textOnly ? null : t.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            list.Add((() => sr.color, c => sr.color = c));
        }
        Graphic g = textOnly ? t.GetComponent<Text>() : t.GetComponent<Graphic>();
        if (g != null)
        {
            list.Add((() => g.color, c => g.color = c));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), textOnly, list);
        }
    }

    // Tweens the colours of the holders; change gives the end colour from a start colour.
    internal static LTDescr Paint(GameObject go, float time, bool textOnly, Func<Color, Color> change)
    {
        return Add(go, true, time, () =>
        {
            var paints = Paints(go.transform, textOnly);
            var from = paints.ConvertAll(p => p.get());
            return t =>
            {
                for (int i = 0; i < paints.Count; i++)
                {
                    paints[i].set(Lerp(from[i], change(from[i]), t));
                }
                return t;
            };
        });
    }

    static Color WithAlpha(Color c, float a)
    {
        return new Color(c.r, c.g, c.b, a);
    }

    internal static LTDescr VectorTween(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> change)
    {
        return Add(go, true, time, () =>
        {
            Vector3 from = get();
            Vector3 to = change(from);
            return t =>
            {
                set(Lerp(from, to, t));
                return t;
            };
        });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return VectorTween(go, time, () => tr.position, v => tr.position = v, v => to);
    }

    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        return VectorTween(rt.gameObject, time, () => rt.anchoredPosition, v => rt.anchoredPosition = v, v => to);
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return VectorTween(go, time, () => tr.position, v => tr.position = v, v => new Vector3(to, v.y, v.z));
    }

    public static LTDescr moveX(RectTransform rt, float to, float time)
    {
        return VectorTween(rt.gameObject, time, () => rt.anchoredPosition, v => rt.anchoredPosition = v, v => new Vector3(to, v.y, v.z));
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return VectorTween(go, time, () => tr.localPosition, v => tr.localPosition = v, v => new Vector3(to, v.y, v.z));
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        Transform tr = go.transform;
        return VectorTween(go, time, () => tr.localPosition, v => tr.localPosition = v, v => new Vector3(v.x, to, v.z));
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Transform tr = go.transform;
        return VectorTween(go, time, () => tr.localScale, v => tr.localScale = v, v => to);
    }

    public static LTDescr scale(RectTransform rt, Vector3 to, float time)
    {
        return scale(rt.gameObject, to, time);
    }

    public static LTDescr alpha(GameObject go, float to, float time)
    {
        return Paint(go, time, false, c => WithAlpha(c, to));
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        return Paint(rt.gameObject, time, false, c => WithAlpha(c, to));
    }

    public static LTDescr alphaText(RectTransform rt, float to, float time)
    {
        return Paint(rt.gameObject, time, true, c => WithAlpha(c, to));
    }

    public static LTDescr color(GameObject go, Color to, float time)
    {
        return Paint(go, time, false, c => to);
    }

    public static LTDescr color(RectTransform rt, Color to, float time)
    {
        return Paint(rt.gameObject, time, false, c => to);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, false, time, () => t => Lerp(from, to, t));
    }

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        return Add(go, true, time, () => t => Lerp(from, to, t));
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, true, time, () => t =>
        {
            float v = Lerp(from, to, t);
            callback(v);
            return v;
        });
    }

    public static LTDescr value(GameObject go, Action<Vector3> callback, Vector3 from, Vector3 to, float time)
    {
        return Add(go, true, time, () => t =>
        {
            callback(Lerp(from, to, t));
            return t;
        });
    }

    public static void cancel(GameObject go)
    {
        Remove(d => d.hasTarget && ReferenceEquals(d.target, go));
    }

    public static void cancel(int id)
    {
        Remove(d => d.id == id);
    }

    public static void cancelAll()
    {
        Remove(d => true);
    }
}
