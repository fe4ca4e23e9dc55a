// Stand-in for DOTween: tweens run on the engine stand-in's frame loop, moved each frame by a hidden updater.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, InBack, OutBack }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            new Tweener(null, duration, null, t => setter(startValue + (endValue - startValue) * t));
    }

    public abstract class Tween
    {
        readonly Object target;
        internal float duration;
        internal Ease ease;
        internal int loops = 1;
        internal bool autoKill = true;
        internal bool inSequence;
        bool started, killed;
        float elapsed;

        internal Tween(Object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            TweenUpdater.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        public void Kill() => killed = true;

        internal virtual void Startup() { }

        /// <summary>Sets the values for an eased position (0 to 1, beyond for the Back eases) within one loop.</summary>
        internal abstract void Apply(float t);

        /// <summary>Moves to a time since the start; each loop starts again from the start values.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float t = time >= FullDuration || duration <= 0 ? 1f : time % duration / duration;
            Apply(Evaluate(t));
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t;
            }
        }

        /// <summary>Advances by one frame; false once the tween is over, killed, or its target destroyed.</summary>
        internal bool Step(float deltaTime)
        {
            if (killed || inSequence) return false;
            if (target is not null && target == null) return false;
            elapsed += deltaTime;
            Goto(Math.Min(elapsed, FullDuration));
            if (elapsed < FullDuration) return true;
            if (autoKill) killed = true;
            return false;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(Object target, float duration, Action startup, Action<float> apply) : base(target, duration, Ease.OutQuad)
        {
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float t) => apply(t);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() : base(null, 0, Ease.Linear) { }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            items.Add((duration, t));
            duration += t.FullDuration;
            return this;
        }

        internal override void Apply(float t)
        {
            var time = t * duration;
            foreach (var (start, tween) in items)
                if (time >= start) tween.Goto(Math.Min(time - start, tween.FullDuration));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Only restarting loops exist here; DOTween's SetLoops also takes a LoopType for yoyo
            // or incremental loops.
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale, t => target.localScale = Vector3.LerpUnclamped(from, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.position, t => target.position = Vector3.LerpUnclamped(from, endValue, t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            var from = Vector2.zero;
            return new Tweener(target, duration, () => from = target.anchoredPosition, t => target.anchoredPosition = Vector2.LerpUnclamped(from, endValue, t));
        }
    }

    /// <summary>The hidden object whose Update moves every running tween.</summary>
    sealed class TweenUpdater : MonoBehaviour
    {
        static TweenUpdater instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenUpdater>();
            }
            instance.tweens.Add(t);
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                bool running;
                try
                {
                    running = t.Step(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween stopped: " + e.Message);
                    running = false;
                }
                if (!running) tweens.Remove(t);
            }
        }
    }
}
