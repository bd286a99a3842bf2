// Stands in for DOTween (DG.Tweening): tweens and sequences that move their values to the end over their duration
// as the player loop runs (scaled time), with eases, loops, relative ends, callbacks, Kill/Pause/Restart and the DO*
// shortcuts the game calls. Like DOTween's safe mode, a tween whose target was destroyed is killed quietly.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four of DOTween's eases exist here, with DOTween's numbers. Evaluate treats any other
    /// value as OutQuad, while DOTween has many more curves.
    /// </summary>
    public enum Ease
    {
        Linear = 1,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
    }

    /// <summary>
    /// DOTween also has the Incremental loop type, which is missing here.
    /// </summary>
    public enum LoopType { Restart = 0, Yoyo = 1 }

    public enum RotateMode { Fast = 0, WorldAxisAdd = 2, LocalAxisAdd = 3 }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> s_Tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            s_Tweens.Add(s);
            return s;
        }

        /// <summary>Kills the running tweens of this target; complete first sends them to their end.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && (ReferenceEquals(t.target, targetOrId) || (!(t.target is UnityEngine.Object) && Equals(t.target, targetOrId))))
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        /// <summary>
        /// Takes no complete flag and returns nothing, while DOTween's KillAll can complete the
        /// tweens first and returns how many it killed.
        /// </summary>
        public static void KillAll()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                t.m_Active = false;
            }
            s_Tweens.Clear();
        }

        internal static T Play<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween t) => s_Tweens.Remove(t);

        /// <summary>The player loop's DOTween step.</summary>
        internal static void Tick(float deltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && t.m_Sequence == null)
                {
                    try
                    {
                        t.Update(deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        t.m_Active = false;
                    }
                }
            }
            s_Tweens.RemoveAll(t => !t.m_Active);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t * (2f - t);
            }
        }
    }

    public abstract class Tween
    {
        public object target;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal bool m_Relative;
        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Started;
        internal float m_Elapsed;
        internal int m_Loop;
        internal Ease m_Ease = DOTween.defaultEaseType;
        internal Sequence m_Sequence;
        internal TweenCallback m_OnComplete;

        /// <summary>Start values are taken when the tween first runs.</summary>
        internal abstract void Startup();

        /// <summary>Puts the values where they are at this many seconds into one loop.</summary>
        internal abstract void Render(float position);

        internal virtual void OnNewLoop() { }

        internal float FullDuration => m_Loops < 0 ? m_Duration : m_Duration * Math.Max(1, m_Loops);

        internal void EnsureStarted()
        {
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
        }

        /// <summary>Renders the tween at this elapsed time (loops included); true once it is at its end.</summary>
        internal bool Goto(float elapsed)
        {
            EnsureStarted();
            int loops = Math.Max(1, m_Loops);
            if (m_Loops >= 0 && elapsed >= m_Duration * loops)
            {
                bool backAtStart = m_LoopType == LoopType.Yoyo && loops % 2 == 0;
                Render(backAtStart ? 0f : m_Duration);
                return true;
            }
            int loop = m_Duration > 0f ? (int)(elapsed / m_Duration) : 0;
            if (loop != m_Loop)
            {
                m_Loop = loop;
                OnNewLoop();
            }
            float inLoop = elapsed - loop * m_Duration;
            Render(m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - inLoop : inLoop);
            return false;
        }

        internal void Update(float deltaTime)
        {
            if (!m_Active || !m_Playing)
            {
                return;
            }
            if (target is UnityEngine.Object o && o == null)
            {
                Kill(false);
                return;
            }
            m_Elapsed += deltaTime;
            bool done = Goto(m_Elapsed);
            if (done)
            {
                Finish();
            }
        }

        /// <summary>OnComplete, then the tween is killed (auto-kill).</summary>
        internal void Finish()
        {
            m_Playing = false;
            Call(m_OnComplete);
            Kill(false);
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
                Debug.LogException(e);
            }
        }

        internal void Kill(bool complete)
        {
            if (!m_Active)
            {
                return;
            }
            if (complete)
            {
                Goto(m_Loops < 0 ? m_Duration : FullDuration);
                m_Playing = false;
                Call(m_OnComplete);
            }
            m_Active = false;
            if (this is Sequence seq)
            {
                foreach (Sequence.Item item in seq.m_Items)
                {
                    if (item.tween != null)
                    {
                        item.tween.m_Active = false;
                    }
                }
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A value of type T moved from its start to its end value.</summary>
    internal abstract class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly T m_EndValue;
        protected T m_From;
        protected T m_To;

        protected ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Duration = duration;
        }

        protected abstract T Add(T a, T b);
        protected abstract T Lerp(T a, T b, float t);

        internal override void Startup()
        {
            m_From = m_Getter();
            m_To = m_Relative ? Add(m_From, m_EndValue) : m_EndValue;
        }

        internal override void Render(float position)
        {
            float t = m_Duration > 0f ? Mathf.Clamp01(position / m_Duration) : 1f;
            m_Setter(Lerp(m_From, m_To, DOTween.Evaluate(m_Ease, t)));
        }
    }

    internal sealed class FloatTweener : ValueTweener<float>
    {
        public FloatTweener(Func<float> getter, Action<float> setter, float endValue, float duration) : base(getter, setter, endValue, duration) { }
        protected override float Add(float a, float b) => a + b;
        protected override float Lerp(float a, float b, float t) => a + (b - a) * t;
    }

    internal sealed class Vector3Tweener : ValueTweener<Vector3>
    {
        public Vector3Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) : base(getter, setter, endValue, duration) { }
        protected override Vector3 Add(Vector3 a, Vector3 b) => a + b;
        protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) => Vector3.LerpUnclamped(a, b, t);
    }

    /// <summary>Shakes a local position around its start and ends back on it.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        private readonly Transform m_Transform;
        private readonly float m_Strength;
        private readonly bool m_FadeOut;
        private Vector3 m_Start;

        public ShakeTweener(Transform t, float duration, float strength, bool fadeOut)
        {
            m_Transform = t;
            m_Duration = duration;
            m_Strength = strength;
            m_FadeOut = fadeOut;
        }

        internal override void Startup() => m_Start = m_Transform.localPosition;

        internal override void Render(float position)
        {
            if (position >= m_Duration)
            {
                m_Transform.localPosition = m_Start;
                return;
            }
            float power = m_Strength * (m_FadeOut && m_Duration > 0f ? 1f - position / m_Duration : 1f);
            m_Transform.localPosition = m_Start + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * power;
        }
    }

    /// <summary>Tweens and callbacks played one after another.</summary>
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        internal readonly List<Item> m_Items = new List<Item>();

        internal Sequence() { }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.m_Sequence = this;
                DOTween.Remove(tween);
                m_Duration = Math.Max(m_Duration, at + tween.FullDuration);
            }
            m_Items.Add(new Item { start = at, tween = tween, callback = callback });
        }

        internal override void Startup() { }

        internal override void Render(float position)
        {
            foreach (Item item in m_Items)
            {
                if (position < item.start)
                {
                    continue;
                }
                if (item.tween == null)
                {
                    if (!item.done)
                    {
                        item.done = true;
                        Call(item.callback);
                    }
                    continue;
                }
                bool atEnd = item.tween.Goto(Math.Min(position - item.start, item.tween.FullDuration));
                if (atEnd && !item.done)
                {
                    item.done = true;
                    Call(item.tween.m_OnComplete);
                }
            }
        }

        /// <summary>A new loop: callbacks and nested completions fire again.</summary>
        internal override void OnNewLoop()
        {
            foreach (Item item in m_Items)
            {
                item.done = false;
            }
        }

        internal void Rewind()
        {
            OnNewLoop();
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i].tween != null && m_Items[i].tween.m_Started)
                {
                    m_Items[i].tween.Goto(0f);
                }
            }
        }
    }

    /// <summary>Settings chained on a tween (DOTween's TweenSettingsExtensions).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_LoopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.m_Relative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.m_Duration, t, null);
            return s;
        }
    }

    /// <summary>Control calls on a tween (DOTween's TweenExtensions).</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t.Kill(complete);

        public static T Pause<T>(this T t) where T : Tween
        {
            t.m_Playing = false;
            return t;
        }

        /// <summary>Back to the start and playing again (a killed tween stays dead).</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!t.m_Active)
            {
                return;
            }
            if (t is Sequence s)
            {
                s.Rewind();
            }
            if (t.m_Started)
            {
                t.Goto(0f);
            }
            t.m_Elapsed = 0f;
            t.m_Loop = 0;
            t.m_Playing = true;
        }
    }

    /// <summary>The DO* shortcuts on engine objects (DOTween's ShortcutExtensions and UI module).</summary>
    public static class ShortcutExtensions
    {
        private static Tweener Move(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Play(new Vector3Tweener(get, set, end, duration), target);

        private static Tweener Axis(Component target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.Play(new FloatTweener(get, set, end, duration), target);

        /// <summary>
        /// snapping is ignored by these shortcuts, while DOTween rounds the tweened values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Axis(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Move(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>The add modes turn by endValue from where the transform stands; the others go straight to the angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Tweener t = Move(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
            t.m_Relative = mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
            return t;
        }

        /// <summary>
        /// vibrato, randomness and snapping are ignored: each frame takes a new random x and y
        /// offset scaled by strength, while DOTween builds its shake from vibrato and randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOTween.Play(new ShakeTweener(target, duration, strength, fadeOut), target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Axis(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);

        /// <summary>Kills the tweens started on this component; complete first sends them to their end.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
