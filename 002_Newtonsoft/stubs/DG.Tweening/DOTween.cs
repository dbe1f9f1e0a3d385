// Small working replacement for DOTween (DG.Tweening): shortcut tweens run on the host's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        InBack,
        OutBack,
        OutCubic,
        InOutQuad
    }

    /// <summary>
    /// Base of every tween: a static list of running tweens that StepAll advances each time
    /// Engine.TweenStep fires. A tween leaves the list when it completes, is killed, throws, or its
    /// target is destroyed.
    /// </summary>
    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        /// <summary>
        /// The owner object: Kill matches it by reference, and Step drops the tween once Unity
        /// reports it destroyed.
        /// </summary>
        internal Object target;
        internal float duration, delay, elapsed;
        internal bool unscaled;
        internal Ease ease;
        internal TweenCallback onComplete;
        /// <summary>
        /// Called once, when the delay has passed, so the start value is read then and not at
        /// creation; it returns the per-step setter.
        /// </summary>
        Func<Action<float>> begin;
        Action<float> apply;

        /// <summary>
        /// Subscribes StepAll once, the first time the class is used, for example by the first Run.
        /// </summary>
        static Tween()
        {
            Engine.TweenStep += StepAll;
        }

        /// <summary>
        /// Queues the tween at once; nothing moves until the next step, so settings chained after
        /// this call still apply from the start.
        /// </summary>
        internal static Tweener Run(Object target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            running.Add(t);
            return t;
        }

        /// <summary>
        /// Removes every tween on exactly this target and returns how many; killed tweens never
        /// call onComplete.
        /// </summary>
        internal static int Kill(Object target)
        {
            return running.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        static void StepAll()
        {
            // Iterates a copy so onComplete callbacks may start or kill tweens during the pass;
            // the Contains check skips tweens removed earlier in this pass.
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t))
                {
                    continue;
                }
                try
                {
                    t.Step();
                }
                catch (Exception e)
                {
                    // A throwing tween is dropped and reported, and the remaining tweens still
                    // step this frame.
                    running.Remove(t);
                    Engine.Report(e);
                }
            }
        }

        void Step()
        {
            // Unity's bool check is false for a destroyed Object, so the tween is removed without
            // calling onComplete.
            if (!target)
            {
                running.Remove(this);
                return;
            }
            // SetUpdate(true) uses unscaled time, so the tween still runs while Time.timeScale is
            // 0.
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (apply == null)
            {
                apply = begin();
            }
            // Progress is clamped to 1: delay 0.5, duration 2 and elapsed 1.5 give x = 0.5, and a
            // zero duration jumps straight to the end.
            float x = duration > 0f ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            apply(Eased(x));
            if (x >= 1f)
            {
                // Removed before onComplete runs, so a DOKill inside the callback does not count
                // this tween.
                running.Remove(this);
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Maps progress 0..1 to eased progress; Unset falls to the default quadratic ease-out,
        /// where x = 0.5 gives 0.75.
        /// </summary>
        float Eased(float x)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.InBack:
                    // Dips below 0 early: x = 0.5 gives about -0.088.
                    return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack:
                    // Overshoots 1 before settling, so interpolated values pass endValue: x = 0.5
                    // gives about 1.088.
                    return 1f + c3 * (x - 1f) * (x - 1f) * (x - 1f) + c1 * (x - 1f) * (x - 1f);
                case Ease.OutCubic:
                    return 1f - (1f - x) * (1f - x) * (1f - x);
                case Ease.InOutQuad:
                    // Symmetric around 0.5: x = 0.25 gives 0.125 and x = 0.75 gives 0.875.
                    return x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
                default:
                    return 1f - (1f - x) * (1f - x);
            }
        }
    }

    public sealed class Tweener : Tween
    {
    }

    /// <summary>
    /// Each setter changes the tween in place and returns it for chaining; the change takes effect
    /// from the next step.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// Compared with total elapsed time, so a delay set after some steps counts the time
        /// already spent.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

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

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Interpolates linearly from the start value read after the delay: start 0, end 10 and
        /// eased 0.5 give 5.
        /// </summary>
        static Tweener To(Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return Tween.Run(target, duration, () =>
            {
                float start = get();
                return e => set(start + (endValue - start) * e);
            });
        }

        static Tweener To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            return Tween.Run(target, duration, () =>
            {
                Vector3 start = get();
                return e => set(start + (endValue - start) * e);
            });
        }

        /// <summary>
        /// Matches only this exact component, so DOKill on a Transform leaves tweens started on an
        /// Image of the same object running.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return Tween.Kill(target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        /// <summary>
        /// Single-axis tweens reread the other axes on each step, so changes made to those axes
        /// elsewhere in the meantime are kept.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return Tween.Run(target, duration, () =>
            {
                Vector3 start = target.localScale;
                // Adds strength*(1-e)*sin(e*vibrato*π) to each axis: strength 0.2, vibrato 10 and
                // e 0.05 add 0.19, and at e = 1 the scale returns exactly to its start.
                return e => target.localScale = start + Vector3.one * (strength * (1f - e) * (float)Math.Sin(e * vibrato * Math.PI));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, duration, () => target.fillAmount, f => target.fillAmount = f, endValue);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tween.Run(target, duration, () =>
            {
                Color start = target.color;
                return e => target.color = new Color(start.r + (endValue.r - start.r) * e, start.g + (endValue.g - start.g) * e, start.b + (endValue.b - start.b) * e, start.a + (endValue.a - start.a) * e);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            // Only alpha moves; the colour channels are read fresh on each step.
            return To(target, duration, () => target.color.a, f => target.color = new Color(target.color.r, target.color.g, target.color.b, f), endValue);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, f => target.color = new Color(target.color.r, target.color.g, target.color.b, f), endValue);
        }
    }
}
