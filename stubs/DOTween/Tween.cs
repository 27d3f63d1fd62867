// Stand-in for DOTween (Demigiant, namespace DG.Tweening): the tween core. Tweens run on the engine stand-in's
// simulated time: every EngineHost.Tick advances them by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens join one list through DOTween.Add, and one Update hooked to EngineHost.Tick moves
    /// each live tween on by the frame's delta time and drops those that were killed, finished, or
    /// whose Unity target was destroyed. Advance runs begin once when the delay has passed, then
    /// gives apply the eased and raw time of the current loop.
    /// </summary>
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, createdAt;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;
        internal bool active = true, started, completed;
        internal Action begin;               // reads the start values when the tween starts (after its delay)
        internal Action<float, float> apply; // (eased time, raw time) of the current loop

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }

        public void Complete()
        {
            if (!active || completed || loops < 0) return;
            if (!started) Start();
            Apply(1f, loops - 1);
            Finish();
        }

        void Start() { started = true; begin?.Invoke(); }

        void Finish() { completed = true; active = false; onComplete?.Invoke(); }

        void Apply(float t, int loop)
        {
            // Incremental loops replay like Restart here, whereas in DOTween each Incremental loop
            // carries on from the value the last one ended at.
            float raw = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t;
            apply(curve != null ? curve.Evaluate(raw) : Easing.Evaluate(ease, raw), raw);
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) Start();
            float pos = elapsed - delay;
            if (duration <= 0f || (loops >= 0 && pos >= duration * loops))
            {
                Apply(1f, Math.Max(loops, 1) - 1);
                Finish();
                return;
            }
            int loop = (int)(pos / duration);
            Apply((pos - loop * duration) / duration, loop);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static float lastTime;

        internal static Tweener Add(object target, float duration, Action begin, Action<float, float> apply)
        {
            if (Time.time < lastTime) tweens.Clear(); // EngineHost.Reset: time went back to 0, the old world is gone
            lastTime = Time.time;
            var t = new Tweener { target = target, duration = duration, createdAt = Time.time, begin = begin, apply = apply };
            EngineHost.Tick -= Update;
            EngineHost.Tick += Update;
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime, now = lastTime = Time.time;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                if (t.createdAt != now) t.Advance(dt); // a tween made during this frame starts counting next frame
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForTween(t); }

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween t;
            public WaitForTween(Tween t) { this.t = t; }
            public override bool keepWaiting { get { return t.active && !t.completed; } }
        }
    }

    static class Easing
    {
        // Ease values after Linear come in families of three (In, Out, InOut); each family is given by its In curve.
        public static float Evaluate(Ease e, float t)
        {
            if (e <= Ease.Linear) return e == Ease.Linear ? t : Evaluate(Ease.OutQuad, t);
            int i = (int)e - (int)Ease.InSine, family = i / 3;
            switch (i % 3)
            {
                case 0: return In(family, t);
                case 1: return 1f - In(family, 1f - t);
                default: return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case 1: case 2: case 3: case 4: return (float)Math.Pow(t, family + 1);
                case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case 7: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
                case 8: return 2.70158f * t * t * t - 1.70158f * t * t;
                default: return 1f - OutBounce(1f - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
