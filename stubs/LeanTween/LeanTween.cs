// Stand-in for the LeanTween tweening package: every call that the game's scripts make, run for
// real on scaled time (delay, eases, ping-pong, clamp and counted loops, onUpdate, onComplete,
// onCompleteOnStart, cancel). Alpha and colour on a RectTransform act on its Image or Text; on a
// 3D object, on its renderer's material. A tween whose object is destroyed ends silently.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeShake }

public class LTDescr
{
    internal GameObject target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal float time, delay, passed, from, to = 1f;
    internal bool started, reversed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal int loops;
    internal bool pingPong, clamp, completeOnStart;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setOnCompleteOnStart(bool value) { completeOnStart = value; return this; }
    public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
    /// <summary>Back and forth without end, or for setLoopCount passes.</summary>
    public LTDescr setLoopPingPong() { pingPong = true; loops = -1; return this; }
    /// <summary>From the start again at each end, without end.</summary>
    public LTDescr setLoopClamp() { clamp = true; loops = -1; return this; }
    /// <summary>The number of passes, each way counting one.</summary>
    public LTDescr setLoopCount(int count) { loops = count; return this; }

    internal static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return -t * (t - 2f);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { var u = t - 1f; return u * u * u + 1f; }
            // Swings around the start and settles back there.
            case LeanTweenType.easeShake: return (float)Math.Sin(t * Math.PI * 6) * (1f - t);
            default: return t;
        }
    }

    /// <summary>Advances by dt; returns false once the tween has ended.</summary>
    internal bool Tick(float dt)
    {
        if (!target) return false;
        if (!started)
        {
            delay -= dt;
            if (delay > 0) return true;
            started = true;
            dt = -delay;
            apply = begin();
            if (completeOnStart) onComplete?.Invoke();
        }
        passed += dt;
        float ratio = time <= 0 ? 1f : Math.Min(passed / time, 1f);
        float value = Ease(ease, reversed ? 1f - ratio : ratio);
        apply(value);
        onUpdate?.Invoke(from + (to - from) * value);
        if (ratio < 1f) return true;
        if (loops > 0) loops--;
        if (loops == 0 || !(pingPong || clamp))
        {
            onComplete?.Invoke();
            return false;
        }
        passed = 0;
        if (pingPong) reversed = !reversed;
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> Tweens = new List<LTDescr>();

    /// <summary>
    /// Tweens advance only when this is called with a time step. The real LeanTween advances its
    /// tweens by itself each frame.
    /// </summary>
    internal static void Update(float dt)
    {
        foreach (var tween in Tweens.ToList())
            if (Tweens.Contains(tween) && !tween.Tick(dt)) Tweens.Remove(tween);
    }

    internal static void Reset() => Tweens.Clear();

    public static void cancel(GameObject gameObject) => Tweens.RemoveAll(t => t.target == gameObject);

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        var tween = new LTDescr { target = target, time = time, begin = begin };
        Tweens.Add(tween);
        return tween;
    }

    static LTDescr Vector(GameObject target, float time, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
        Add(target, time, () =>
        {
            var from = get();
            var to = end(from);
            return v => set(Vector3.LerpUnclamped(from, to, v));
        });

    /// <summary>Tweens one axis of a vector, leaving the others to whatever else moves them.</summary>
    static LTDescr Axis(GameObject target, float time, int axis, Func<Vector3> get, Action<Vector3> set, float to) =>
        Add(target, time, () =>
        {
            var from = get()[axis];
            return v =>
            {
                var current = get();
                current[axis] = from + (to - from) * v;
                set(current);
            };
        });

    static LTDescr Tint(GameObject target, float time, Func<Color, Color> end)
    {
        var graphic = target.GetComponent<Graphic>();
        var renderer = target.GetComponent<Renderer>();
        return Add(target, time, () =>
        {
            var from = graphic != null ? graphic.color : renderer.material.color;
            var to = end(from);
            return v =>
            {
                var c = Color.LerpUnclamped(from, to, v);
                if (graphic != null) graphic.color = c; else renderer.material.color = c;
            };
        });
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) =>
        Vector(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, _ => to);

    public static LTDescr moveLocalY(GameObject go, float to, float time) =>
        Axis(go, time, 1, () => go.transform.localPosition, v => go.transform.localPosition = v, to);

    public static LTDescr moveLocalZ(GameObject go, float to, float time) =>
        Axis(go, time, 2, () => go.transform.localPosition, v => go.transform.localPosition = v, to);

    public static LTDescr moveY(GameObject go, float to, float time) =>
        Axis(go, time, 1, () => go.transform.position, v => go.transform.position = v, to);

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) =>
        Vector(go, time, () => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, _ => to);

    public static LTDescr scale(RectTransform rect, Vector3 to, float time) =>
        Vector(rect.gameObject, time, () => rect.localScale, v => rect.localScale = v, _ => to);

    public static LTDescr scaleY(GameObject go, float to, float time) =>
        Axis(go, time, 1, () => go.transform.localScale, v => go.transform.localScale = v, to);

    public static LTDescr alpha(RectTransform rect, float to, float time) =>
        Tint(rect.gameObject, time, c => new Color(c.r, c.g, c.b, to));

    public static LTDescr textAlpha(RectTransform rect, float to, float time) =>
        Tint(rect.gameObject, time, c => new Color(c.r, c.g, c.b, to));

    public static LTDescr color(RectTransform rect, Color to, float time) => Tint(rect.gameObject, time, _ => to);

    public static LTDescr color(GameObject go, Color to, float time) => Tint(go, time, _ => to);

    public static LTDescr value(GameObject go, float from, float to, float time)
    {
        var tween = Add(go, time, () => v => { });
        tween.from = from;
        tween.to = to;
        return tween;
    }

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(go, time, () => v => callOnUpdate(from + (to - from) * v));
}
