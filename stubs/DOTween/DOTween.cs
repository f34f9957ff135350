// Stand-in for DOTween (DG.Tweening): transform tweens and sequences that really move their values
// over the frames, driven by a hidden object's Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// There are only four eases here, while real DOTween offers many more, such as the sine, cubic
    /// and back families.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal bool started, killed;

        // Moves to the given time; true once complete.
        internal virtual bool Goto(float time)
        {
            if (!ReferenceEquals(target, null) && target == null) return true;
            if (!started) {
                started = true;
                apply = begin();
            }
            elapsed = Math.Min(time, duration);
            float t = duration <= 0 ? 1f : elapsed / duration;
            switch (ease) {
                case Ease.InQuad: t = t * t; break;
                case Ease.OutQuad: t = t * (2 - t); break;
                case Ease.InOutQuad: t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t); break;
            }
            apply(t);
            if (elapsed < duration) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        List<Tuple<float, Tween>> items = new List<Tuple<float, Tween>>();

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.running.Remove(t);
            items.Add(Tuple.Create(atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override bool Goto(float time)
        {
            elapsed = Math.Min(time, duration);
            foreach (Tuple<float, Tween> item in items)
                if (elapsed >= item.Item1) item.Item2.Goto(elapsed - item.Item1);
            if (elapsed < duration) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> running = new List<Tween>();
        static DOTweenComponent driver;

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null) {
                running.Clear();
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            running.Add(t);
            return t;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static void Update()
        {
            foreach (Tween t in running.ToList())
                if (t.killed || t.Goto(t.elapsed + Time.deltaTime)) running.Remove(t);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(); }
    }

    public static class ShortcutExtensions
    {
        // start reads the value to tween from when the tween begins.
        static Tweener To(Transform target, float duration, Func<Action<float>> start)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, begin = start });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => { Vector3 from = target.localScale; return f => target.localScale = Vector3.Lerp(from, endValue, f); });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => { Vector3 from = target.position; return f => target.position = Vector3.Lerp(from, endValue, f); });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => { Quaternion from = target.rotation; return f => target.rotation = Quaternion.Slerp(from, Quaternion.Euler(endValue), f); });
        }

        // Kills the running tweens of this target; returns how many.
        public static int DOKill(this Transform target)
        {
            // Takes no complete flag, unlike real DOTween's optional one that snaps killed tweens
            // to their end values.
            List<Tween> mine = DOTween.running.Where(t => t.target == target).ToList();
            foreach (Tween t in mine) t.killed = true;
            return mine.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
