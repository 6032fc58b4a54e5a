// Stand-in for DOTween (DG.Tweening core): tweens really run on the frame loop, ticked by a hidden driver.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public enum Ease { Unset, Linear, OutQuad, OutCubic, OutCirc, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum ScrambleMode { None }

    public abstract class Tween
    {
        public TweenCallback onComplete, onUpdate;
        public TweenCallback<int> onWaypointChange;
        internal object target;
        internal float duration, delay, pos;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal bool unscaled, paused, started, complete, killed, autoKill = true;

        internal virtual void Startup() { }
        internal abstract void Apply(float t);
        internal virtual void MakeFrom() { }

        internal void Tick()
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (paused || complete) return;
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
            if (!started) { started = true; Startup(); }
            pos += dt;
            while (duration > 0 && pos >= duration && (loops < 0 || done + 1 < loops)) { pos -= duration; done++; }
            bool end = loops >= 0 && pos >= duration;
            if (end) pos = duration;
            Apply(Eased(Fraction()));
            onUpdate?.Invoke();
            if (!end) return;
            complete = true;
            onComplete?.Invoke();
            if (autoKill) killed = true;
        }

        internal float Fraction()
        {
            float f = duration > 0 ? pos / duration : 1;
            return loopType == LoopType.Yoyo && done % 2 == 1 ? 1 - f : f;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal void Kill(bool andComplete)
        {
            if (killed) return;
            if (andComplete && !complete)
            {
                if (!started) { started = true; Startup(); }
                Apply(1);
                complete = true;
                onComplete?.Invoke();
            }
            killed = true;
        }

        internal void Goto(float time, bool play)
        {
            if (!started) { started = true; Startup(); }
            // A time past one cycle stops at the end of the first cycle in this stub, with the
            // loop count reset to zero; DOTween's Goto counts the time across all loops.
            pos = Math.Min(time, duration); done = 0; complete = false; paused = !play;
            Apply(Eased(Fraction()));
        }
    }

    public abstract class Tweener : Tween { }

    sealed class Tw<T> : Tweener
    {
        readonly DOGetter<T> get; readonly DOSetter<T> set; readonly Func<T, T, float, T> lerp;
        T a, b; bool fixedStart;

        internal Tw(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; b = end; this.duration = duration; this.lerp = lerp;
            TweenDriver.Add(this);
        }

        internal override void Startup() { if (!fixedStart) a = get(); }
        internal override void Apply(float t) => set(lerp(a, b, t));
        internal override void MakeFrom() { a = b; b = get(); fixedStart = true; set(a); }
    }

    // Moves a transform along waypoints (linear or Catmull-Rom), at constant speed, starting where it stands.
    sealed class PathTw : Tweener
    {
        readonly Transform tr; readonly Vector3[] wps; readonly bool local, curved; readonly int res;
        internal float lookAhead = -1; internal Vector3? lookAt;
        List<Vector3> pts; List<float> cum; float[] wpd; int lastWp = -1;

        internal PathTw(Transform tr, Vector3[] wps, float duration, bool local, PathType type, int res)
        {
            target = this.tr = tr; this.wps = wps; this.duration = duration; this.local = local;
            curved = type == PathType.CatmullRom; this.res = res;
            TweenDriver.Add(this);
        }

        Vector3 Pos { get => local ? tr.localPosition : tr.position; set { if (local) tr.localPosition = value; else tr.position = value; } }

        internal override void Startup()
        {
            var p = new List<Vector3> { Pos }; p.AddRange(wps);
            pts = new List<Vector3> { p[0] }; wpd = new float[p.Count];
            for (int i = 0; i + 1 < p.Count; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                int n = curved ? res : 1;
                for (int s = 1; s <= n; s++)
                {
                    float t = (float)s / n;
                    pts.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
                }
            }
            cum = new List<float> { 0 };
            for (int i = 1; i < pts.Count; i++) cum.Add(cum[i - 1] + Vector3.Distance(pts[i - 1], pts[i]));
            for (int i = 1; i < wpd.Length; i++) wpd[i] = cum[curved ? i * res : i];
        }

        Vector3 At(float d)
        {
            int i = 0;
            while (i + 2 < pts.Count && cum[i + 1] < d) i++;
            if (pts.Count == 1) return pts[0];
            float seg = cum[i + 1] - cum[i];
            return pts[i] + (pts[i + 1] - pts[i]) * (seg > 0 ? Math.Clamp((d - cum[i]) / seg, 0, 1) : 1);
        }

        internal override void Apply(float t)
        {
            float len = cum[cum.Count - 1], d = t * len;
            Vector3 p = At(d);
            Pos = p;
            if (lookAt.HasValue) tr.LookAt(lookAt.Value);
            else if (lookAhead >= 0)
            {
                Vector3 q = At(Math.Min(d + Math.Max(lookAhead * len, 0.01f), len));
                if (q != p) tr.LookAt(local && tr.parent != null ? tr.parent.TransformPoint(q) : q);
            }
            int w = Array.FindLastIndex(wpd, x => x <= d + 1e-4f);
            if (w < lastWp) lastWp = w;
            while (lastWp < w) { lastWp++; onWaypointChange?.Invoke(lastWp); }
        }
    }

    // The hidden object whose Update ticks every live tween; re-created (with an empty list) once destroyed.
    sealed class TweenDriver : MonoBehaviour
    {
        static TweenDriver inst;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            // Unlike DOTween, which keeps its [DOTween] object across scene loads, this stub's
            // object is not marked to survive them, so after a load a new one is made and tweens
            // that have not finished are dropped.
            if (inst == null) { tweens.Clear(); inst = new GameObject("[DOTween]").AddComponent<TweenDriver>(); }
            tweens.Add(t);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && Equals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                try { t.Tick(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => new Tw<float>(null, () => startValue, setter, endValue, duration, ShortcutExtensions.F);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// The delay is set even after the tween has started, so a running tween waits again for
        /// that long; DOTween ignores SetDelay on a tween that has already started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// Loops are likewise changed on a started tween here, whereas DOTween leaves them as they
        /// were.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static Tweener From(this Tweener t) { t.MakeFrom(); return t; }
        public static Tweener SetLookAt(this Tweener t, float lookAhead) { if (t is PathTw p) p.lookAhead = lookAhead; return t; }
        public static Tweener SetLookAt(this Tweener t, Vector3 lookAtPosition) { if (t is PathTw p) p.lookAt = lookAtPosition; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);
        public static T Pause<T>(this T t) where T : Tween { t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }
        public static bool IsPlaying(this Tween t) => !t.killed && !t.paused && !t.complete;
        public static float ElapsedDirectionalPercentage(this Tween t) => t.Fraction();
    }
}
