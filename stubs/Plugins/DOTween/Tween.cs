// Stand-in for DOTween (DG.Tweening tween engine), written from the calls src/ makes: tweens, sequences and the update loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public static class DOTween
    {
        // Global speed of every tween, independent-update ones included.
        public static float timeScale = 1f;

        /// <summary>
        /// All three arguments are ignored here, while DOTween.Init applies them as its global
        /// settings; it only hooks the update loop, which Register also does on the first tween.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { TweenManager.EnsureHooked(); }

        public static Sequence Sequence() => TweenManager.Register(new Sequence());

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.Create(ValuePlugins.Vector3P, getter, setter, endValue, duration, null);
    }

    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object target;
        internal bool active = true, isPlaying = true, isComplete, startupDone, playedOnce;
        internal bool isIndependentUpdate, autoKill = true, isRelative, isFrom;
        internal float delay, elapsedDelay; internal bool delayComplete = true;
        internal int loops = 1; internal LoopType loopType = LoopType.Restart;
        internal float duration, elapsed;
        internal int completedLoops;
        internal Ease easeType = Ease.OutQuad; internal float easeOvershootOrAmplitude = 1.70158f, easePeriod; internal AnimationCurve easeCurve;
        internal TweenCallback onStart, onComplete;
        internal Sequence sequenceParent;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal abstract void Startup();
        // Shows the tween at a position inside one loop.
        internal abstract void Render(float loopPosition, int loopIndex);

        // One frame of play time for a top-level tween.
        internal void Advance(float dt)
        {
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            Goto(elapsed + dt);
        }

        // Moves to a time since the start (after any delay), firing the callbacks passed on the way.
        internal void Goto(float to)
        {
            if (!startupDone) { startupDone = true; Startup(); }
            if (!playedOnce) { playedOnce = true; onStart?.Invoke(); if (!active) return; }
            bool complete; int loopIndex; float pos;
            if (to < 0) to = 0;
            if (duration <= 0f)
            {
                complete = loops >= 0; loopIndex = complete ? Math.Max(0, loops - 1) : 0; pos = 0f;
                to = 0f;
            }
            else if (loops >= 0 && to >= duration * loops)
            {
                complete = true; loopIndex = Math.Max(0, loops - 1); pos = duration; to = duration * loops;
            }
            else
            {
                complete = false; loopIndex = (int)(to / duration); pos = to - loopIndex * duration;
            }
            elapsed = to;
            completedLoops = complete ? loops : loopIndex;
            if (duration <= 0f) Render(0f, loopIndex); else Render(pos, loopIndex);
            if (!complete) { isComplete = false; return; }
            if (isComplete) return;
            isComplete = true;
            if (sequenceParent == null) isPlaying = false;
            onComplete?.Invoke();
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active) return;
            if (includeDelay) { elapsedDelay = 0; delayComplete = delay <= 0; }
            isComplete = false;
            completedLoops = 0;
            if (startupDone) RewindRender();
            elapsed = 0;
            isPlaying = true;
        }

        internal virtual void RewindRender() { Render(0f, 0); }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0 && !isComplete)
            {
                delayComplete = true;
                Goto(FullDuration);
            }
            active = false;
            isPlaying = false;
        }

        internal float Eased(float t)
        {
            // The curve is read at t itself; DOTween stretches t over the curve's time span up to
            // its last key, so the two agree only when that key sits at time 1.
            if (easeCurve != null) return easeCurve.Evaluate(t);
            return EaseCurves.Evaluate(easeType, t, duration, easeOvershootOrAmplitude, easePeriod);
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool relative);
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public Tween tween; public TweenCallback callback; public float at; public float end; }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime, lastLocal;
        int lastLoop = -1;

        internal Sequence() { easeType = Ease.Linear; }

        internal void DoInsert(float at, Tween t)
        {
            if (t == null || t.sequenceParent != null || !t.active) return;
            TweenManager.Unregister(t);
            lastInsertTime = at;
            at += t.delay;
            t.delay = t.elapsedDelay = 0; t.delayComplete = true;
            if (t.loops < 0) t.loops = 1;
            t.autoKill = false;
            t.sequenceParent = this;
            var item = new Item { tween = t, at = at, end = at + t.FullDuration };
            items.Add(item);
            if (item.end > duration) duration = item.end;
        }

        internal void DoInsertCallback(float at, TweenCallback callback)
        {
            if (callback == null) return;
            items.Add(new Item { callback = callback, at = at, end = at });
            if (at > duration) duration = at;
        }

        internal void DoAppendInterval(float interval) { duration += Math.Max(0f, interval); }
        internal void DoAppend(Tween t) => DoInsert(duration, t);
        internal void DoJoin(Tween t) => DoInsert(lastInsertTime, t);

        internal override void Startup() { }

        /// <summary>
        /// A sequence's own ease is never applied here, since local comes straight from
        /// loopPosition; DOTween eases the whole sequence timeline with it, so SetEase on a
        /// Sequence changes nothing in this stub.
        /// </summary>
        internal override void Render(float loopPosition, int loopIndex)
        {
            float local = loopType == LoopType.Yoyo && (loopIndex & 1) == 1 ? duration - loopPosition : loopPosition;
            if (lastLoop < 0) { lastLoop = loopIndex; MoveTo(0f, local, true); }
            else if (loopIndex != lastLoop)
            {
                bool prevBackwards = loopType == LoopType.Yoyo && (lastLoop & 1) == 1;
                float prevEnd = prevBackwards ? 0f : duration;
                MoveTo(lastLocal, prevEnd, false);
                if (loopType != LoopType.Yoyo) { MoveTo(duration, 0f, false); MoveTo(0f, local, true); }
                else MoveTo(prevEnd, local, false);
                lastLoop = loopIndex;
            }
            else MoveTo(lastLocal, local, false);
            lastLocal = local;
        }

        internal override void RewindRender()
        {
            if (lastLoop >= 0) MoveTo(lastLocal, 0f, false);
            lastLoop = -1; lastLocal = 0f;
        }

        // Shows the nested tweens that the move from one local time to another passes through,
        // in order going forward and in reverse going back; callbacks fire going forward.
        void MoveTo(float from, float to, bool fresh)
        {
            if (to >= from)
            {
                foreach (var it in items.ToArray())
                {
                    if (!active) return;
                    if (it.callback != null)
                    {
                        if (it.at <= to && (it.at > from || (fresh && it.at == from))) it.callback();
                        continue;
                    }
                    if (it.end < from || it.at > to || !it.tween.active || it.tween.TargetDestroyed) continue;
                    it.tween.Goto(Math.Clamp(to - it.at, 0f, it.end - it.at));
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var it = items[i];
                    if (it.callback != null || it.at > from || it.end < to || !it.tween.active || it.tween.TargetDestroyed) continue;
                    if (!it.tween.startupDone) continue;
                    it.tween.Goto(Math.Clamp(to - it.at, 0f, it.end - it.at));
                }
            }
        }

        internal void KillNested() { foreach (var it in items) if (it.tween != null) { it.tween.active = false; it.tween.isPlaying = false; } }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // How a value type is blended; Evaluate gives the value at an eased time, with loopIndex whole
    // lengths added for incremental loops.
    internal abstract class Plugin<T>
    {
        public abstract T Add(T a, T b);
        public abstract T Lerp(T a, T b, float t);
        public virtual void Setup(TweenerCore<T> t) { }
        public virtual T Evaluate(TweenerCore<T> t, float eased, int increments) => Lerp(t.startValue, t.endValue, eased + increments);
    }

    internal static class ValuePlugins
    {
        public static readonly Plugin<float> FloatP = new FloatPlugin();
        public static readonly Plugin<Vector2> Vector2P = new Vector2Plugin();
        public static readonly Plugin<Vector3> Vector3P = new Vector3Plugin();
        public static readonly Plugin<Color> ColorP = new ColorPlugin();

        sealed class FloatPlugin : Plugin<float>
        {
            public override float Add(float a, float b) => a + b;
            public override float Lerp(float a, float b, float t) => a + (b - a) * t;
        }
        sealed class Vector2Plugin : Plugin<Vector2>
        {
            public override Vector2 Add(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
            public override Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
        internal class Vector3Plugin : Plugin<Vector3>
        {
            public override Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
            public override Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        sealed class ColorPlugin : Plugin<Color>
        {
            public override Color Add(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
            public override Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    // Euler angles; Fast turns each axis the short way round, FastBeyond360 goes to the numbers given.
    internal sealed class RotatePlugin : ValuePlugins.Vector3Plugin
    {
        readonly RotateMode mode;
        public RotatePlugin(RotateMode mode) { this.mode = mode; }
        public override void Setup(TweenerCore<Vector3> t)
        {
            if (mode != RotateMode.Fast) return;
            Vector3 s = t.startValue, e = t.endValue;
            t.endValue = new Vector3(s.x + Mathf.DeltaAngle(s.x, e.x), s.y + Mathf.DeltaAngle(s.y, e.y), s.z + Mathf.DeltaAngle(s.z, e.z));
        }
    }

    // Shakes around the start value and comes back to it; endValue holds the punch.
    internal sealed class PunchPlugin : ValuePlugins.Vector3Plugin
    {
        readonly float vibrato;
        public PunchPlugin(int vibrato) { this.vibrato = Math.Max(1, vibrato); }
        public override Vector3 Evaluate(TweenerCore<Vector3> t, float eased, int increments)
        {
            if (eased >= 1f || eased <= 0f) return t.startValue;
            // DOTween builds a punch from a chain of keyframed moves shaped by vibrato and
            // elasticity; here it is one sine of vibrato half waves whose size shrinks linearly to
            // zero, so vibrato 10 gives ten swings that alternate in sign.
            float f = (1f - eased) * (float)Math.Sin(eased * vibrato * Math.PI);
            Vector3 p = t.endValue;
            return new Vector3(t.startValue.x + p.x * f, t.startValue.y + p.y * f, t.startValue.z + p.z * f);
        }
    }

    // A path through the waypoints starting at the current position; optionally faces ahead on it.
    internal sealed class PathPlugin : ValuePlugins.Vector3Plugin
    {
        readonly Vector3[] waypoints; readonly PathType type; readonly Transform transform;
        Vector3[] points;
        internal float lookAhead = -1f;
        public PathPlugin(Vector3[] waypoints, PathType type, Transform transform) { this.waypoints = waypoints ?? new Vector3[0]; this.type = type; this.transform = transform; }
        public override void Setup(TweenerCore<Vector3> t)
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = t.startValue;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            t.endValue = points[points.Length - 1];
        }
        Vector3 At(float u)
        {
            int segs = points.Length - 1;
            if (segs <= 0 || u <= 0f) return points[0];
            if (u >= 1f) return points[segs];
            float x = u * segs; int i = Math.Min((int)x, segs - 1); float s = x - i;
            Vector3 p1 = points[i], p2 = points[i + 1];
            if (type == PathType.Linear) return Lerp(p1, p2, s);
            Vector3 p0 = points[Math.Max(0, i - 1)], p3 = points[Math.Min(segs, i + 2)];
            float s2 = s * s, s3 = s2 * s;
            return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s2 + (3f * p1 - p0 - 3f * p2 + p3) * s3);
        }
        public override Vector3 Evaluate(TweenerCore<Vector3> t, float eased, int increments)
        {
            Vector3 shift = (points[points.Length - 1] - points[0]) * increments;
            Vector3 pos = At(eased) + shift;
            if (lookAhead >= 0f && transform != null)
            {
                Vector3 dir = At(Math.Min(1f, eased + Math.Max(lookAhead, 0.0001f))) + shift - pos;
                if (dir.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(dir);
            }
            return pos;
        }
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        internal DOGetter<T> getter; internal DOSetter<T> setter;
        internal T startValue, endValue;
        internal Plugin<T> plugin;
        bool hasFromStart;

        internal override void Startup()
        {
            if (!hasFromStart) startValue = getter();
            if (isRelative && !isFrom) endValue = plugin.Add(startValue, endValue);
            plugin.Setup(this);
        }

        internal override void Render(float loopPosition, int loopIndex)
        {
            float t = duration > 0f ? loopPosition / duration : 1f;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = 1f - t;
            float e = t >= 1f && easeCurve == null ? 1f : t <= 0f && easeCurve == null ? 0f : Eased(t);
            setter(plugin.Evaluate(this, e, loopType == LoopType.Incremental ? loopIndex : 0));
        }

        // From(): the target jumps to the given value now and the tween goes back to where it was.
        internal override void SetFrom(bool relative)
        {
            if (startupDone || sequenceParent != null || plugin is PunchPlugin || plugin is PathPlugin) return;
            T current = getter();
            T from = relative ? plugin.Add(current, endValue) : endValue;
            endValue = current;
            startValue = from;
            hasFromStart = true;
            isFrom = true;
            setter(from);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void EnsureHooked()
        {
            if (hooked) return;
            hooked = true;
            EngineHost.OnUpdate += Update;
            EngineHost.OnReset += () => { foreach (var t in tweens) { t.active = false; t.isPlaying = false; } tweens.Clear(); };
        }

        internal static T Register<T>(T t) where T : Tween
        {
            EnsureHooked();
            tweens.Add(t);
            return t;
        }

        internal static void Unregister(Tween t) { tweens.Remove(t); }

        internal static Tweener Create<T>(Plugin<T> plugin, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, object target)
        {
            var t = new TweenerCore<T> { plugin = plugin, getter = getter, setter = setter, endValue = endValue, duration = Math.Max(0f, duration), target = target };
            return Register(t);
        }

        static void Update()
        {
            if (tweens.Count == 0) return;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetDestroyed) { Kill(t, false); continue; }
                if (!t.isPlaying) continue;
                float dt = (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * DOTween.timeScale * t.timeScale;
                try { t.Advance(dt); }
                catch (Exception ex) { Debug.LogException(ex); Kill(t, false); continue; }
                if (t.active && t.isComplete && t.autoKill) Kill(t, false);
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (t == null || !t.active) return;
            if (t.sequenceParent != null) return;
            t.DoKill(complete);
            (t as Sequence)?.KillNested();
        }

        // Operations by target apply to the tweens that are not nested in a sequence.
        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { action(t); n++; }
            return n;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Options of the float plugin (named by a using in src).
    public struct FloatOptions { public bool snapping; }
}
