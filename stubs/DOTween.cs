// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core): a plain stand-in written for this project, not
// the original library. Tweens and sequences run on the engine stand-in's simulated time through
// Player.AddUpdater; every ease is linear. A tween whose target object is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InBack = 26,
        OutBack = 27
    }

    public abstract class Tween
    {
        internal object target;
        internal int loops = 1;
        internal int completedLoops;
        internal float elapsed;
        internal bool autoKill = true, playing = true, killed, started, complete, nested;
        internal TweenCallback onUpdate, onComplete;

        internal abstract float Duration { get; }

        // Sets the state at a time within one loop.
        internal abstract void Seek(float time);

        internal virtual void Startup() { }

        // Back to the start before the next loop.
        internal virtual void Rewind()
        {
            if (started)
            {
                Seek(0);
            }
        }

        internal bool TargetGone => target is UnityEngine.Object unityObject && !unityObject;
        internal float FullDuration => loops < 0 ? Duration : Duration * Math.Max(loops, 1);

        // Moves the tween to a time since its start (across loops), firing its callbacks.
        internal void Goto(float time)
        {
            if (complete || killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float duration = Duration;
            while (true)
            {
                float local = time - completedLoops * duration;
                if (local < duration)
                {
                    Seek(local);
                    Fire(onUpdate);
                    return;
                }
                Seek(duration);
                completedLoops++;
                if (loops >= 0 && completedLoops >= Math.Max(loops, 1))
                {
                    complete = true;
                    Fire(onUpdate);
                    Fire(onComplete);
                    killed = autoKill && !nested;
                    return;
                }
                if (duration <= 0)
                {
                    Fire(onUpdate);
                    return;
                }
                Rewind();
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween callback: " + e);
            }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Get;
        private readonly Action<T> m_Set;
        private readonly Func<T, T, float, T> m_Lerp;
        private readonly T m_To;
        private readonly float m_Duration;
        private T m_From;

        internal ValueTweener(object target, Func<T> get, Action<T> set, T to, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            m_Get = get;
            m_Set = set;
            m_To = to;
            m_Duration = duration;
            m_Lerp = lerp;
            DOTween.Add(this);
        }

        internal override float Duration => m_Duration;

        internal override void Startup()
        {
            if (!TargetGone)
            {
                m_From = m_Get();
            }
        }

        internal override void Seek(float time)
        {
            if (!TargetGone)
            {
                m_Set(m_Lerp(m_From, m_To, m_Duration > 0 ? Math.Min(time / m_Duration, 1f) : 1f));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_Length, m_LastInsert;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal override float Duration => m_Length;
        internal float LastInsert => m_LastInsert;

        internal void Insert(float at, Tween tween, TweenCallback callback)
        {
            Item item = new Item { start = at, tween = tween, callback = callback };
            m_Items.Insert(m_Items.FindLastIndex(i => i.start <= at) + 1, item);
            m_LastInsert = at;
            if (tween != null)
            {
                tween.nested = true;
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
            }
            m_Length = Math.Max(m_Length, at + (tween == null ? 0 : tween.FullDuration));
        }

        internal void AddInterval(float interval)
        {
            m_LastInsert = m_Length;
            m_Length += interval;
        }

        internal override void Seek(float time)
        {
            for (int i = 0; i < m_Items.Count && m_Items[i].start <= time; i++)
            {
                Item item = m_Items[i];
                if (item.tween != null)
                {
                    item.tween.Goto(time - item.start);
                }
                else if (!item.fired)
                {
                    item.fired = true;
                    Fire(item.callback);
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                Item item = m_Items[i];
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.complete = false;
                    item.tween.completedLoops = 0;
                    item.tween.Rewind();
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Hooked;

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(null, () => getter(), v => setter(v), endValue, duration, (a, b, k) => (int)Math.Round(a + (b - a) * (double)k));

        internal static void Add(Tween tween)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Player.AddUpdater(Update);
            }
            s_Tweens.Add(tween);
        }

        // Kills every tween on the target.
        internal static void Kill(object target)
        {
            foreach (Tween tween in s_Tweens)
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.Kill();
                }
            }
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float to, float duration) =>
            new ValueTweener<float>(target, get, set, to, duration, (a, b, k) => a + (b - a) * k);
        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new ValueTweener<Vector3>(target, get, set, to, duration, (a, b, k) => a + (b - a) * k);

        private static void Update()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.killed || tween.nested || !tween.playing)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.killed = true;
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                try
                {
                    tween.Goto(tween.elapsed);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: " + e);
                    tween.killed = true;
                }
            }
            s_Tweens.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored and every tween runs linearly, while DOTween applies the chosen ease
        /// and uses OutQuad when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween => Set(t, () => t.loops = loops);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween => Set(t, () => t.autoKill = autoKillOnCompletion);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, () => t.onComplete = action);
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => Set(t, () => t.onUpdate = action);
        public static Sequence Append(this Sequence s, Tween t) => Set(s, () => s.Insert(s.Duration, t, null));
        public static Sequence Join(this Sequence s, Tween t) => Set(s, () => s.Insert(s.LastInsert, t, null));
        public static Sequence AppendInterval(this Sequence s, float interval) => Set(s, () => s.AddInterval(interval));
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => Set(s, () => s.Insert(s.Duration, null, callback));
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => Set(s, () => s.Insert(atPosition, null, callback));

        internal static T Set<T>(T t, Action change)
        {
            change();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween => TweenSettingsExtensions.Set(t, () => t.playing = false);
        public static T Play<T>(this T t) where T : Tween => TweenSettingsExtensions.Set(t, () => t.playing = true);

        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && t.loops >= 0)
            {
                t.Goto(float.MaxValue);
            }
            t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        /// <summary>
        /// snapping is ignored here; in DOTween, true rounds the moved values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static void DOKill(this Material target) => DOTween.Kill(target);

        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Float(target, () => target.GetColor(property).a, a =>
            {
                Color c = target.GetColor(property);
                c.a = a;
                target.SetColor(property, c);
            }, endValue, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }
    }
}
