// Stand-in for the iTween tweening library: a small working replacement written from the calls in
// src/, not the library. It runs on the LeanTween stand-in. Keys read from the hash: x, y, z (MoveTo,
// MoveBy, ScaleTo; missing axes keep their value), alpha (FadeTo), r, g, b, a (ColorTo), time
// (default 1 s) and delay (default 0). A new iTween of the same kind on an object replaces the older
// one; Stop(GameObject) ends every iTween on the object.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    static float Get(Hashtable h, string key, float fallback)
    {
        return h.ContainsKey(key) ? Convert.ToSingle(h[key]) : fallback;
    }

    static Vector3 Axes(Hashtable h, Vector3 v)
    {
        return new Vector3(Get(h, "x", v.x), Get(h, "y", v.y), Get(h, "z", v.z));
    }

    static void Start(GameObject go, Hashtable h, string kind, LTDescr d)
    {
        LeanTween.Remove(o => o.kind == kind && ReferenceEquals(o.target, go));
        d.setDelay(Get(h, "delay", 0f)).kind = kind;
    }

    public static void MoveTo(GameObject go, Hashtable h)
    {
        Transform tr = go.transform;
        Start(go, h, "move", LeanTween.VectorTween(go, Get(h, "time", 1f), () => tr.position, v => tr.position = v, v => Axes(h, v)));
    }

    public static void MoveBy(GameObject go, Hashtable h)
    {
        Transform tr = go.transform;
        Start(go, h, "move", LeanTween.VectorTween(go, Get(h, "time", 1f), () => tr.position, v => tr.position = v,
            v => new Vector3(v.x + Get(h, "x", 0f), v.y + Get(h, "y", 0f), v.z + Get(h, "z", 0f))));
    }

    public static void ScaleTo(GameObject go, Hashtable h)
    {
        Transform tr = go.transform;
        Start(go, h, "scale", LeanTween.VectorTween(go, Get(h, "time", 1f), () => tr.localScale, v => tr.localScale = v, v => Axes(h, v)));
    }

    public static void FadeTo(GameObject go, Hashtable h)
    {
        Start(go, h, "color", LeanTween.Paint(go, Get(h, "time", 1f), false, c => new Color(c.r, c.g, c.b, Get(h, "alpha", c.a))));
    }

    public static void ColorTo(GameObject go, Hashtable h)
    {
        Start(go, h, "color", LeanTween.Paint(go, Get(h, "time", 1f), false,
            c => new Color(Get(h, "r", c.r), Get(h, "g", c.g), Get(h, "b", c.b), Get(h, "a", c.a))));
    }

    public static void Stop(GameObject go)
    {
        LeanTween.Remove(d => d.kind != null && ReferenceEquals(d.target, go));
    }
}
