// Stand-in for DOTween (DG.Tweening): tweens and sequences that EngineHost.Frame advances through DOTween.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only seven eases are defined here, while DOTween has many more, such as InQuad and OutCubic,
    /// which code built against this stub cannot name.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InOutQuad,
        InOutCubic,
        OutBack,
        InOutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// DOTween also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public class DOTween
    {
        private static List<Tween> m_Tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            m_Tweens.Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Tweens made during this tick (e.g. in OnComplete) start on the next one.
        public static void Tick(float deltaTime)
        {
            foreach (var t in m_Tweens.ToArray())
            {
                if (t.m_Alive && t.m_Parent == null)
                {
                    t.Advance(deltaTime);
                }
            }
            m_Tweens.RemoveAll(t => !t.m_Alive || t.m_Parent != null);
        }

        // As DOTween: only tweens of that target, not sequences holding one.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var t in m_Tweens.ToArray())
            {
                if (t.m_Alive && t.m_Parent == null && t.m_Target == target)
                {
                    if (complete && t.m_Loops >= 0)
                    {
                        t.Goto(t.m_Duration * t.m_Loops);
                    }
                    t.m_Alive = false;
                    count++;
                }
            }
            return count;
        }
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnComplete;
        internal Sequence m_Parent;
        internal float m_At;
        internal bool m_Alive = true;
        internal bool m_Started;
        internal bool m_Done;
        private float m_Time;

        internal virtual void Begin()
        {
        }

        internal abstract void Apply(float eased, int loop);

        internal virtual bool TargetGone()
        {
            return m_Target is UnityEngine.Object o && o == null;
        }

        internal void Advance(float deltaTime)
        {
            if (TargetGone())
            {
                m_Alive = false;
                return;
            }
            m_Time += deltaTime;
            if (Goto(m_Time - m_Delay))
            {
                m_Alive = false;
            }
        }

        // p: time since the end of the delay. Returns true once all loops are done.
        internal bool Goto(float p)
        {
            if (p < 0)
            {
                return false;
            }
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            bool done = m_Duration <= 0 || m_Loops >= 0 && p >= m_Duration * m_Loops;
            int loop = done ? Math.Max(m_Loops - 1, 0) : (int)(p / m_Duration);
            float u = done ? 1 : p / m_Duration - loop;
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                u = 1 - u;
            }
            Apply(Eval(m_Ease, u), loop);
            Call(m_OnUpdate);
            if (done && !m_Done)
            {
                m_Done = true;
                Call(m_OnComplete);
            }
            return done;
        }

        internal void Rewind()
        {
            m_Done = false;
            Apply(0, 0);
        }

        // As DOTween's safe mode: an error in a callback is logged, the tweens go on.
        private static void Call(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private static float Eval(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * (2.70158f * t + 1.70158f) + 1;
                case Ease.InOutBounce:
                    return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default:
                    return t;
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private List<Tween> m_Items = new List<Tween>();
        private float m_LastAt;
        private float m_Last;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        // As in DOTween: a nested tween's delay moves its place, and it cannot loop for ever.
        internal Sequence Insert(float at, Tween t)
        {
            t.m_Parent = this;
            t.m_At = m_LastAt = at + t.m_Delay;
            t.m_Delay = 0;
            t.m_Loops = Math.Max(t.m_Loops, 1);
            m_Items.Add(t);
            m_Duration = Math.Max(m_Duration, t.m_At + t.m_Duration * t.m_Loops);
            return this;
        }

        public Sequence Append(Tween t)
        {
            return Insert(m_Duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_LastAt, t);
        }

        internal override bool TargetGone()
        {
            return m_Items.Exists(t => t.TargetGone());
        }

        internal override void Apply(float eased, int loop)
        {
            float p = eased * m_Duration;
            if (p < m_Last)
            {
                for (int i = m_Items.Count - 1; i >= 0; i--)
                {
                    if (m_Items[i].m_Started)
                    {
                        m_Items[i].Rewind();
                    }
                }
            }
            m_Last = p;
            foreach (var t in m_Items)
            {
                if (p >= t.m_At && !t.m_Done)
                {
                    t.Goto(p - t.m_At);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // One core for every tweener: the value as a float array, read and written through delegates.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private Func<float[]> m_Getter;
        private Action<float[]> m_Setter;
        private Func<float[], float[]> m_EndFrom;
        private float[] m_From;
        private float[] m_To;

        internal TweenerCore(object target, Func<float[]> getter, Action<float[]> setter, Func<float[], float[]> endFrom, float duration)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_EndFrom = endFrom;
            m_Duration = duration;
        }

        internal override void Begin()
        {
            m_From = m_Getter();
            m_To = m_EndFrom(m_From);
        }

        internal override void Apply(float eased, int loop)
        {
            float k = m_LoopType == LoopType.Incremental ? loop + eased : eased;
            var v = new float[m_From.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = m_From[i] + (m_To[i] - m_From[i]) * k;
            }
            m_Setter(v);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These option structs are empty here, while DOTween's carry settings such as snapping.
    /// </summary>
    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct FloatOptions
    {
    }
}
