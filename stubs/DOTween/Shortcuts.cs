// Stand-in for the DOTween tween library's shortcuts (DO... extension methods on engine and UI objects).
using System;
using UnityEngine;
using UnityEngine.UI;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        internal static V4 V(Vector3 v)
        {
            return new V4(v.x, v.y, v.z, 0f);
        }

        internal static Vector3 V3(V4 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        internal static V4 C(Color c)
        {
            return new V4(c.r, c.g, c.b, c.a);
        }

        internal static Color Col(V4 v)
        {
            return new Color(v.X, v.Y, v.Z, v.W);
        }

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return new Tweener(target, duration, () => new V4(get(), 0f, 0f, 0f), v => set(v.X), new V4(end, 0f, 0f, 0f));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => V(target.localScale), v => target.localScale = V3(v), V(endValue));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Float(target, duration, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue);
        }

        /// <summary>
        /// snapping is ignored here, as in the other move shortcuts of this stub, unlike DOTween,
        /// which rounds each tweened value to a whole number while snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => V(target.position), v => target.position = V3(v), V(endValue));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () => V(target.localPosition), v => target.localPosition = V3(v), V(endValue));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, duration, () => target.localPosition.z, z =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, p.y, z);
            }, endValue);
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Tweener t = new Tweener(target, duration, null, v => target.position += V3(v), V(byValue));
            t.blend = true;
            return t;
        }

        // Fast mode: each axis turns the short way unless the end is far beyond a turn (as the library does).
        static V4 FastEnd(V4 start, Vector3 end)
        {
            float[] s = { start.X, start.Y, start.Z };
            float[] e = { end.x, end.y, end.z };
            for (int i = 0; i < 3; i++)
            {
                if (e[i] > 360f)
                {
                    e[i] %= 360f;
                }
                float change = e[i] - s[i];
                float abs = Math.Abs(change);
                if (abs > 180f)
                {
                    change = change > 0f ? -(360f - abs) : 360f - abs;
                }
                e[i] = s[i] + change;
            }
            return new V4(e[0], e[1], e[2], 0f);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = new Tweener(target, duration, () => V(target.eulerAngles), v => target.rotation = Quaternion.Euler(V3(v)), V(endValue));
            t.adjustEnd = s => FastEnd(s, endValue);
            return t;
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = LocalEuler(target, duration);
            t.endValue = V(endValue);
            t.adjustEnd = s => FastEnd(s, endValue);
            return t;
        }

        static Tweener LocalEuler(Transform target, float duration)
        {
            return new Tweener(target, duration, () => V(target.localEulerAngles), v => target.localRotation = Quaternion.Euler(V3(v)), V4.Zero);
        }

        // Punch: out to the punch, back past the start by elasticity, smaller each time, ending at the start.
        static V4[] PunchPoints(V4 start, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            V4[] points = new V4[n + 1];
            points[0] = start;
            points[n] = start;
            for (int i = 1; i < n; i++)
            {
                float decay = 1f - (i - 1f) / (n - 1f);
                float side = i % 2 == 1 ? 1f : -elasticity;
                points[i] = start + V(punch) * (decay * side);
            }
            return points;
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener t = new Tweener(target, duration, () => V(target.localScale), v => target.localScale = V3(v), V4.Zero);
            t.makePoints = s => PunchPoints(s, punch, duration, vibrato, elasticity);
            return t;
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener t = LocalEuler(target, duration);
            t.makePoints = s => PunchPoints(s, punch, duration, vibrato, elasticity);
            return t;
        }

        /// <summary>
        /// randomness is ignored in this stub: each step takes a fresh random offset of up to
        /// strength on each axis, while DOTween uses randomness to bound how far each shake's
        /// direction may turn.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Tweener t = LocalEuler(target, duration);
            t.makePoints = s =>
            {
                int n = Math.Max(2, (int)(vibrato * duration));
                V4[] points = new V4[n + 1];
                points[0] = s;
                points[n] = s;
                for (int i = 1; i < n; i++)
                {
                    float size = strength * (fadeOut ? 1f - (i - 1f) / n : 1f);
                    V4 dir = new V4((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, 0f);
                    points[i] = s + dir * size;
                }
                return points;
            };
            return t;
        }

        /// <summary>
        /// pathType, pathMode and resolution are ignored in this stub, which always moves in
        /// straight lines from the start through each point in turn; in DOTween they choose curved
        /// paths, the orientation mode and how finely curves are sampled.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            Tweener t = new Tweener(target, duration, () => V(target.position), v => target.position = V3(v), V4.Zero);
            t.makePoints = s =>
            {
                V4[] points = new V4[path.Length + 1];
                points[0] = s;
                for (int i = 0; i < path.Length; i++)
                {
                    points[i + 1] = V(path[i]);
                }
                return points;
            };
            return t;
        }

        public static Tweener DOShadowStrength(this Light target, float endValue, float duration)
        {
            return Float(target, duration, () => target.shadowStrength, v => target.shadowStrength = v, endValue);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Float(target, duration, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenRunner.Kill(target, complete);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => ShortcutExtensions.C(target.color), v => target.color = ShortcutExtensions.Col(v), ShortcutExtensions.C(endValue));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => ShortcutExtensions.C(target.color), v => target.color = ShortcutExtensions.Col(v), ShortcutExtensions.C(endValue));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, duration, () => target.color.a, a =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, a);
            }, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, duration, () => target.fillAmount, v => target.fillAmount = v, Math.Clamp(endValue, 0f, 1f));
        }
    }
}
