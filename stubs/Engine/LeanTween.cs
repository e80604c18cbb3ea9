// Stand-in for the LeanTween tween library: real tweens on transforms, colours, canvas groups and plain
// values, advanced once a frame by the engine (Tick), with delays, sequences, pause/resume and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack, punch }

public class LTDescr
{
    const float Eps = 1e-4f;
    public int id;
    public float delay;
    public float passed;
    internal float time;
    internal bool paused, done, estimated;
    internal LeanTweenType ease;
    internal UnityEngine.Object target;
    internal Func<LTDescr, Action<float>> begin;
    Action<float> apply;
    Action onComplete;
    Action<object> onCompleteObj;
    object onCompleteParam;
    internal Action<Color, object> onUpdateColor;
    internal object onUpdateParam;

    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setOnComplete(Action<object> a, object param) { onCompleteObj = a; onCompleteParam = param; return this; }
    public LTDescr setOnUpdate(Action<Color, object> a) { onUpdateColor = a; return this; }
    public LTDescr setOnUpdateParam(object param) { onUpdateParam = param; return this; }
    public LTDescr setEase(LeanTweenType t) { ease = t; return this; }
    public LTDescr setUseEstimatedTime(bool on) { estimated = on; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr pause() { paused = true; return this; }
    public LTDescr resume() { paused = false; return this; }
    public void reset() { LeanTween.Remove(this); }

    public LTDescr updateNow()
    {
        if (!done) Apply();
        return this;
    }

    internal void Step(float dt)
    {
        if (paused) return;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > Eps) return;
            dt = Math.Max(0f, -delay);
            delay = 0;
        }
        passed += dt;
        Apply();
    }

    void Apply()
    {
        // A tween whose target has been destroyed is dropped without calling its complete
        // callbacks.
        if (target == null) { LeanTween.Remove(this); return; }
        if (apply == null) apply = begin(this);
        bool end = passed >= time - Eps;
        apply(Ease(end ? 1f : Math.Max(0f, passed / time)));
        if (!end) return;
        LeanTween.Remove(this);
        onComplete?.Invoke();
        onCompleteObj?.Invoke(onCompleteParam);
    }

    float Ease(float x)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutBack:
                float u = x - 1f;
                return 1f + 2.70158f * u * u * u + 1.70158f * u * u;
            case LeanTweenType.punch:
                return (1f - x) * (float)Math.Sin(6 * Math.PI * x);
            default:
                return x;
        }
    }

    public override string ToString() => "LTDescr(id " + id + ", passed " + passed + " of " + time + ")";
}

public class LTSeq
{
    float end;

    public LTSeq append(LTDescr d)
    {
        if (d == null) return this;
        d.delay += end;
        end = d.delay + d.time;
        return this;
    }
}

public partial class LeanTween
{
    const int DefaultMax = 400;
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId = 1, max = DefaultMax;

    /// <summary>
    /// Tweens advance only when the engine calls Tick. Each call moves them by one fixed frame step
    /// of scaled or unscaled time.
    /// </summary>
    internal static void Tick()
    {
        foreach (var d in tweens.ToArray())
        {
            try { if (!d.done) d.Step(d.estimated ? Time.unscaledDeltaTime : Time.deltaTime); }
            catch (Exception e) { UnityEngine.Engine.Fail(e, "LeanTween " + d.id); }
        }
    }

    internal static void ResetAll()
    {
        foreach (var d in tweens) d.done = true;
        tweens.Clear();
        nextId = 1;
        max = DefaultMax;
    }

    internal static void Remove(LTDescr d)
    {
        d.done = true;
        tweens.Remove(d);
    }

    static LTDescr Add(UnityEngine.Object target, float time, Func<LTDescr, Action<float>> begin)
    {
        if (tweens.Count >= max)
        {
            Debug.Log("LeanTween: " + max + " tweens are running, no room for another (raise it with LeanTween.init)");
            return null;
        }
        var d = new LTDescr { id = nextId++, target = target, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    static float L(float a, float b, float e) => a * (1f - e) + b * e;
    static Vector3 L(Vector3 a, Vector3 b, float e) => new Vector3(L(a.x, b.x, e), L(a.y, b.y, e), L(a.z, b.z, e));
    static Color L(Color a, Color b, float e) => new Color(L(a.r, b.r, e), L(a.g, b.g, e), L(a.b, b.b, e), L(a.a, b.a, e));

    static Action<float> Paint(GameObject go, Func<Color, Color, float, Color> mix)
    {
        var acts = new List<Action<float>>();
        foreach (var s in go.GetComponentsInChildren<SpriteRenderer>())
        {
            var c0 = s.color;
            acts.Add(e => { if (s != null) s.color = mix(c0, s.color, e); });
        }
        foreach (var g in go.GetComponentsInChildren<UnityEngine.UI.Graphic>())
        {
            var c0 = g.color;
            acts.Add(e => { if (g != null) g.color = mix(c0, g.color, e); });
        }
        foreach (var r in go.GetComponentsInChildren<Renderer>())
        {
            if (r is SpriteRenderer || r.material == null) continue;
            var m = r.material;
            var c0 = m.color;
            acts.Add(e => m.color = mix(c0, m.color, e));
        }
        return e => { foreach (var a in acts) a(e); };
    }

    static Action<float> Vec(Func<Vector3> get, Action<Vector3> set, Vector3 to, int axis)
    {
        var from = get();
        return e =>
        {
            var v = axis < 0 ? L(from, to, e) : get();
            if (axis == 0) v.x = L(from.x, to.x, e);
            if (axis == 1) v.y = L(from.y, to.y, e);
            if (axis == 2) v.z = L(from.z, to.z, e);
            set(v);
        };
    }

    static LTDescr Pos(GameObject go, Vector3 to, float time, int axis) =>
        Add(go, time, d => Vec(() => go.transform.position, v => go.transform.position = v, to, axis));

    static LTDescr Scale(GameObject go, Vector3 to, float time, int axis) =>
        Add(go, time, d => Vec(() => go.transform.localScale, v => go.transform.localScale = v, to, axis));

    public static LTDescr move(GameObject go, Vector3 to, float time) => Pos(go, to, time, -1);
    public static LTDescr moveX(GameObject go, float x, float time) => Pos(go, new Vector3(x, 0, 0), time, 0);
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Scale(go, to, time, -1);
    public static LTDescr scaleX(GameObject go, float x, float time) => Scale(go, new Vector3(x, 0, 0), time, 0);
    public static LTDescr scaleY(GameObject go, float y, float time) => Scale(go, new Vector3(0, y, 0), time, 1);
    public static LTDescr scaleZ(GameObject go, float z, float time) => Scale(go, new Vector3(0, 0, z), time, 2);

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) =>
        Add(go, time, d => Vec(() => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, to, -1));

    public static LTDescr alpha(GameObject go, float to, float time) =>
        Add(go, time, d => Paint(go, (c0, c, e) => { c.a = L(c0.a, to, e); return c; }));

    public static LTDescr color(GameObject go, Color to, float time) =>
        Add(go, time, d => Paint(go, (c0, c, e) => L(c0, to, e)));

    public static LTDescr alphaCanvas(CanvasGroup cg, float to, float time) =>
        Add(cg, time, d => { float from = cg.alpha; return e => cg.alpha = L(from, to, e); });

    public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time) =>
        Add(go, time, d => e => onUpdate(L(from, to, e)));

    public static LTDescr value(GameObject go, Color from, Color to, float time) =>
        Add(go, time, d => e => d.onUpdateColor?.Invoke(L(from, to, e), d.onUpdateParam));

    public static LTSeq sequence() => new LTSeq();

    public static void init() { }
    public static void init(int maxSimultaneousTweens) { max = maxSimultaneousTweens; }

    public static LTDescr descr(int id) => tweens.Find(d => d.id == id);
    public static bool isTweening(int id) => descr(id) != null;

    public static void pause(int id) { descr(id)?.pause(); }
    public static void resume(int id) { descr(id)?.resume(); }
    public static void pauseAll() { foreach (var d in tweens) d.paused = true; }
    public static void resumeAll() { foreach (var d in tweens) d.paused = false; }

    public static void cancelAll()
    {
        foreach (var d in tweens) d.done = true;
        tweens.Clear();
    }
}
