// Stand-in for DG.Tweening (DOTween by Demigiant): tweens, sequences, eases and loops run by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only six of the eases that DOTween defines; the rest are missing here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InQuint,
        InBack,
        OutBack
    }

    /// <summary>
    /// Incremental, which DOTween also offers, is missing here.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object m_id;
        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal TweenCallback m_onComplete;
        internal float m_elapsed;

        internal abstract float Duration { get; }

        internal float FullLength => m_delay + (m_loops < 0 ? float.PositiveInfinity : Duration * m_loops);

        // Renders at an eased fraction 0..1 of one loop; false when a target has been destroyed.
        internal abstract bool Render(float fraction);

        // Goes to a time counted from the tween's start, delay included.
        internal bool Goto(float time)
        {
            if (time < m_delay)
            {
                return true;
            }
            float d = Duration;
            float t = time - m_delay;
            int loop = d > 0f ? (int)Math.Min(t / d, int.MaxValue) : 0;
            float pos = d > 0f ? t - loop * d : 0f;
            if (m_loops >= 0 && (d <= 0f || loop >= m_loops))
            {
                loop = m_loops - 1;
                pos = d;
            }
            float x = d > 0f ? pos / d : 1f;
            return Render(DOTween.Evaluate(m_ease, m_loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - x : x));
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly UnityEngine.Object m_target;
        readonly Func<T> m_getter;
        readonly Action<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        readonly float m_duration;
        T m_start;
        T m_end;
        bool m_started;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_end = end;
            m_duration = Math.Max(0f, duration);
            m_lerp = lerp;
        }

        internal override float Duration => m_duration;

        internal override void MakeFrom()
        {
            m_start = m_end;
            m_end = m_getter();
            m_started = true;
            m_setter(m_start);
        }

        internal override bool Render(float fraction)
        {
            if (m_target is not null && !m_target)
            {
                return false;
            }
            if (!m_started)
            {
                m_start = m_getter();
                m_started = true;
            }
            m_setter(fraction == 1f ? m_end : fraction == 0f ? m_start : m_lerp(m_start, m_end, fraction));
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public bool done;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_duration;
        float m_lastStart;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        internal override float Duration => m_duration;

        public Sequence Append(Tween t)
        {
            return Insert(m_duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_lastStart, t);
        }

        Sequence Insert(float at, Tween t)
        {
            // A sequence that has started is locked: the tween plays on its own.
            if (m_elapsed > 0f)
            {
                return this;
            }
            DOTween.s_tweens.Remove(t);
            m_lastStart = at;
            m_items.Add(new Item { start = at, tween = t });
            // A nested tween with infinite loops makes the whole sequence endless here, whereas
            // DOTween plays such a tween only once when it is nested in a sequence.
            m_duration = Math.Max(m_duration, at + t.FullLength);
            return this;
        }

        internal override bool Render(float fraction)
        {
            float p = fraction * m_duration;
            foreach (Item it in m_items)
            {
                float local = p - it.start;
                if (local < 0f || (it.done && local >= it.tween.FullLength))
                {
                    continue;
                }
                it.done = local >= it.tween.FullLength;
                if (!it.tween.Goto(Math.Min(local, it.tween.FullLength)))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.LateFrame += Update;
            Engine.Resetting += s_tweens.Clear;
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(null, getter, setter, endValue, duration, LerpF(false)));
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(null, getter, setter, endValue, duration, Lerp3(false)));
        }

        public static int Kill(object id, bool complete = false)
        {
            // Only ids set through SetId match here, whereas DOTween also matches a tween's
            // target, so there Kill(transform) stops that transform's shortcut tweens and here it
            // stops none.
            List<Tween> killed = s_tweens.FindAll(t => Equals(t.m_id, id));
            s_tweens.RemoveAll(killed.Contains);
            foreach (Tween t in killed)
            {
                if (complete && t.m_loops >= 0 && t.Goto(t.FullLength))
                {
                    t.m_onComplete?.Invoke();
                }
            }
            return killed.Count;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!s_tweens.Contains(t))
                {
                    continue;
                }
                t.m_elapsed += Time.deltaTime;
                bool alive = t.Goto(t.m_elapsed);
                if (!alive || t.m_elapsed >= t.FullLength)
                {
                    s_tweens.Remove(t);
                    if (alive)
                    {
                        t.m_onComplete?.Invoke();
                    }
                }
            }
        }

        internal static float Evaluate(Ease ease, float x)
        {
            const float s = 1.70158f;
            if (x <= 0f || x >= 1f)
            {
                return x <= 0f ? 0f : 1f;
            }
            switch (ease)
            {
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return -x * (x - 2f);
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.InBack: return x * x * ((s + 1f) * x - s);
                case Ease.OutBack: x -= 1f; return x * x * ((s + 1f) * x + s) + 1f;
                default: return x;
            }
        }

        static float Lerp(float a, float b, float t, bool snap)
        {
            float v = a + (b - a) * t;
            return snap ? MathF.Round(v) : v;
        }

        internal static Func<float, float, float, float> LerpF(bool snap)
        {
            return (a, b, t) => Lerp(a, b, t, snap);
        }

        internal static Func<Vector2, Vector2, float, Vector2> Lerp2(bool snap)
        {
            return (a, b, t) => new Vector2(Lerp(a.x, b.x, t, snap), Lerp(a.y, b.y, t, snap));
        }

        internal static Func<Vector3, Vector3, float, Vector3> Lerp3(bool snap)
        {
            return (a, b, t) => new Vector3(Lerp(a.x, b.x, t, snap), Lerp(a.y, b.y, t, snap), Lerp(a.z, b.z, t, snap));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.m_id = id;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        // Tweens play on creation, so Play has nothing left to start.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
