// Stand-in for the DOTween tween library (plain: tweens change their targets each frame through EngineHost.Tweens).
using System;
using System.Collections.Generic;
using UnityEngine;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    /// <summary>
    /// These enums hold only a few of DOTween's values: its Ease, RotateMode, PathType and PathMode
    /// have more members, such as FastBeyond360 for rotations and CatmullRom for paths.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InBack, OutBack, InOutQuart }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast }

    public enum PathType { Linear }

    public enum PathMode { Full3D, Sidescroller2D }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, delayElapsed, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, started, killed;
        internal TweenCallback onComplete;

        internal Tween()
        {
            TweenRunner.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                if (!started)
                {
                    Startup();
                }
                Apply(loops < 0 ? 0 : loops - 1, 1f);
                killed = true;
                Call(onComplete);
                return;
            }
            killed = true;
        }

        internal virtual void Startup()
        {
            started = true;
        }

        internal virtual void Apply(int loop, float t)
        {
        }

        internal bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        // One step of the tween; false once it is over.
        internal void Step(float dt)
        {
            if (killed || TargetGone())
            {
                killed = true;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                Startup();
            }
            elapsed += dt;
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * loops))
            {
                Apply(Math.Max(loops, 1) - 1, 1f);
                killed = true;
                Call(onComplete);
                return;
            }
            if (duration <= 0f)
            {
                Apply(0, 1f);
                return;
            }
            int loop = (int)(elapsed / duration);
            Apply(loop, (elapsed - loop * duration) / duration);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                TweenRunner.Report(e);
            }
        }
    }

    public class Tweener : Tween
    {
        // Values live in a Vector4: x only for floats, xyz for vectors and euler angles, rgba for colours.
        internal Func<V4> getter;
        internal Action<V4> setter;
        internal V4 startValue, endValue;
        internal Func<V4, V4> adjustEnd;        // end from start (rotations, relative moves)
        internal Func<V4, V4[]> makePoints;     // punch, shake, path: absolute points from the start value
        internal V4[] points;
        internal float[] lengths;
        internal bool blend, fromSwap;
        internal V4 lastBlend;

        internal Tweener(object target, float duration, Func<V4> getter, Action<V4> setter, V4 endValue)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
        }

        internal override void Startup()
        {
            base.Startup();
            startValue = blend ? V4.Zero : getter();
            if (adjustEnd != null)
            {
                endValue = adjustEnd(startValue);
            }
            if (makePoints != null)
            {
                points = makePoints(startValue);
                if (fromSwap)
                {
                    Array.Reverse(points);
                }
                lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + V4.Distance(points[i - 1], points[i]);
                }
                endValue = points[points.Length - 1];
            }
        }

        public Tweener From()
        {
            if (makePoints != null)
            {
                fromSwap = true;
                return this;
            }
            Startup();
            V4 value = startValue;
            startValue = endValue;
            endValue = value;
            Apply(0, 0f);
            return this;
        }

        internal V4 Eval(float e)
        {
            if (points == null)
            {
                return startValue + (endValue - startValue) * e;
            }
            float total = lengths[lengths.Length - 1];
            if (total <= 0f)
            {
                return points[0];
            }
            float d = Math.Clamp(e, 0f, 1f) * total;
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < d)
            {
                i++;
            }
            float seg = lengths[i] - lengths[i - 1];
            return seg <= 0f ? points[i] : V4.Lerp(points[i - 1], points[i], (d - lengths[i - 1]) / seg);
        }

        internal override void Apply(int loop, float t)
        {
            float e = Easing.Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t);
            V4 value = Eval(e);
            if (loopType == LoopType.Incremental && loop > 0)
            {
                value += (Eval(1f) - Eval(0f)) * loop;
            }
            if (blend)
            {
                setter(value - lastBlend);
                lastBlend = value;
                return;
            }
            setter(value);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    internal static class Easing
    {
        const float S = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InBack:
                    return t * t * ((S + 1f) * t - S);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((S + 1f) * t + S) + 1f;
                case Ease.InOutQuart:
                    if (t < 0.5f)
                    {
                        return 8f * t * t * t * t;
                    }
                    t -= 1f;
                    return 1f - 8f * t * t * t * t;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    // Runs every live tween once a frame, on scaled or unscaled time; emptied when the host resets.
    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween tween)
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.Tweens += Update;
                EngineHost.Resetting += tweens.Clear;
            }
            tweens.Add(tween);
        }

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count && i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                try
                {
                    tween.Step(tween.unscaled ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Report(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
        }
    }
}
