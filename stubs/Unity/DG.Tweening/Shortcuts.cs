// Stand-in for DOTween (DG.Tweening): the settings and the shortcut methods the game calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_LoopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        internal static TweenerCore<T1, T2, TO> To<T1, T2, TO>(object target, Func<float[]> getter, Action<float[]> setter, Func<float[], float[]> endFrom, float duration) where TO : struct
        {
            return DOTween.Add(new TweenerCore<T1, T2, TO>(target, getter, setter, endFrom, duration));
        }

        private static float[] A(Vector3 v)
        {
            return new[] { v.x, v.y, v.z };
        }

        private static Vector3 V(float[] a)
        {
            return new Vector3(a[0], a[1], a[2]);
        }

        private static TweenerCore<Vector3, Vector3, VectorOptions> Vec(Transform t, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return To<Vector3, Vector3, VectorOptions>(t, () => A(getter()), a => setter(V(a)), a => A(endValue), duration);
        }

        // One axis of a vector: i = 0 for x, 1 for y.
        private static TweenerCore<Vector3, Vector3, VectorOptions> Axis(Transform t, Func<Vector3> getter, Action<Vector3> setter, int i, float endValue, float duration)
        {
            return To<Vector3, Vector3, VectorOptions>(t, () => new[] { A(getter())[i] }, a =>
            {
                var v = A(getter());
                v[i] = a[0];
                setter(V(v));
            }, a => new[] { endValue }, duration);
        }

        // Euler angles: Fast takes the short way per axis, FastBeyond360 goes to the value as given, LocalAxisAdd adds it.
        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rot(Transform t, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            return To<Quaternion, Vector3, QuaternionOptions>(t, () => A(getter()), a => setter(V(a)), a =>
            {
                var end = A(endValue);
                for (int i = 0; i < 3; i++)
                {
                    end[i] = mode == RotateMode.LocalAxisAdd ? a[i] + end[i]
                        : mode == RotateMode.Fast ? a[i] + Mathf.Repeat(end[i] - a[i] + 180, 360) - 180 : end[i];
                }
                return end;
            }, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vec(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// The snapping argument is ignored in this and the other moves here, whereas DOTween,
        /// given true, rounds the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rot(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rot(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To<float, float, FloatOptions>(target, () => new[] { target.orthographicSize }, a => target.orthographicSize = a[0], a => new[] { endValue }, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To<Color, Color, ColorOptions>(target, () => new[] { target.color.a }, a =>
            {
                var c = target.color;
                c.a = a[0];
                target.color = c;
            }, a => new[] { endValue }, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.To<Color, Color, ColorOptions>(target, () => new[] { target.color.r, target.color.g, target.color.b, target.color.a },
                a => target.color = new Color(a[0], a[1], a[2], a[3]), a => new[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);
        }
    }
}
