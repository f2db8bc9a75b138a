// Stand-in for DOTween's DG.Tweening core (Tween, Tweener, Sequence, DOTween, settings): timed tweens run on Engine.Ticked, linear easing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack, InOutBack, InCubic, OutCubic, InOutCubic, OutBounce, InOutBounce, InOutExpo }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear }
    public enum PathMode { Full3D }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete, onStart;
        internal bool started, done, killed;

        // Reads the start values (when the tween starts, after its delay).
        internal abstract void Begin();
        // p in 0..1 within one loop; p == 1 sets the end value exactly, p == 0 the start value.
        internal abstract void Apply(float p);

        // Moves the tween to t seconds after its creation (delay included).
        internal void Goto(float t)
        {
            time = t;
            float local = t - delay;
            if (local < 0 || done) return;
            if (!started)
            {
                started = true;
                Begin();
                onStart?.Invoke();
                if (killed) return;
            }
            if (loops >= 0 && (duration <= 0 || local >= duration * loops)) { Finish(); return; }
            if (duration <= 0) { Apply(1); return; }
            int i = (int)(local / duration);
            float p = local / duration - i;
            Apply(loopType == LoopType.Yoyo && i % 2 == 1 ? 1 - p : p);
        }

        internal void Finish()
        {
            if (done) return;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            done = true;
            Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
            onComplete?.Invoke();
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete) Finish();
            killed = true;
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
            DOTween.Add(this);
        }
        internal override void Begin() => begin();
        internal override void Apply(float p) => apply(p);

        // A tweener of one value read by get and written by set, from the start value to end.
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = get(),
                p => set(p >= 1 ? end : p <= 0 ? start : lerp(start, end, p)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add((duration, t));
            duration += t.delay + Math.Max(0, t.duration) * Math.Max(1, t.loops);
            return this;
        }

        internal override void Begin() { }
        internal override void Apply(float p)
        {
            float now = p * duration;
            foreach (var (at, t) in items)
                if (!t.killed && !t.TargetGone && now >= at) t.Goto(now - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static void Add(Tween t)
        {
            active.Add(t);
            Engine.Ticked -= Tick;
            Engine.Ticked += Tick;
        }

        static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.done) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                try { t.Goto(t.time + dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
            active.RemoveAll(t => t.killed || t.done);
        }

        public static Sequence Sequence() => new Sequence();

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in active.ToArray())
                if (!t.killed && !t.done && Equals(t.target, target)) { t.Kill(complete); n++; }
            active.RemoveAll(t => t.killed || t.done);
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored and the tween stays linear; DOTween reshapes the progress with the
        /// chosen curve, and overshoot adjusts that curve.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops < 0 ? -1 : Math.Max(1, loops); return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
    }
}
