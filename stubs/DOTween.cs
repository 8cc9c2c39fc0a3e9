// Stand-in for DOTween (DG.Tweening, not served): tweens run on the engine's frame loop by game time
// from the current value to the target with their ease; loops, OnComplete and Kill.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutQuad, InCirc, OutCirc }
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = DOTween.defaultEaseType;
        internal int loops = 1, loop;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool killed;

        public bool IsPlaying() => !killed;

        /// <summary>Advances by dt; false once it has ended.</summary>
        internal bool Step(float dt)
        {
            if (killed)
                return false;
            elapsed += dt;
            if (elapsed >= duration - 1e-6f)
            {
                if (loops < 0 || ++loop < loops)
                {
                    elapsed = 0;
                    apply(0);
                    return true;
                }
                killed = true;
                apply(1);
                onComplete?.Invoke();
                return false;
            }
            apply(Evaluate(elapsed / duration));
            return true;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Tweener : Tween { }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(Action<float> apply, float duration)
        {
            var tween = new Tweener { apply = apply, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float dt)
        {
            foreach (var tween in tweens.ToList())
            {
                bool running = true;
                Engine.Guard(() => running = tween.Step(dt));
                if (!running)
                    tweens.Remove(tween);
            }
        }

        internal static void KillAll() => tweens.Clear();

        internal static float Lerp(float a, float b, float t) => t >= 1 ? b : a + (b - a) * t;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>-1 repeats for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops without completing; a null tween is ignored.</summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            // complete is ignored, and the tween only stops. DOTween, given true, jumps the tween
            // to its end and fires OnComplete before killing it.
            if (tween != null)
                tween.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.To(t => target.alpha = DOTween.Lerp(start, endValue, t), duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = target.color.a;
            return DOTween.To(t => target.color = new Color(target.color.r, target.color.g, target.color.b, DOTween.Lerp(start, endValue, t)), duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = target.color;
            return DOTween.To(t => target.color = t >= 1 ? endValue : Color.Lerp(start, endValue, t), duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return DOTween.To(t => target.fillAmount = DOTween.Lerp(start, endValue, t), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            // snapping is ignored here, whereas DOTween rounds the values to whole numbers when it
            // is true.
            return DOTween.To(t => target.anchoredPosition = t >= 1 ? endValue : Vector2.Lerp(start, endValue, t), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.To(t => target.localScale = t >= 1 ? endValue : Vector3.Lerp(start, endValue, t), duration);
        }

        /// <summary>Turns by the whole angle from the current rotation (FastBeyond360).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = target.localRotation.eulerAngles;
            // mode is ignored, so RotateMode.Fast also turns through the whole Euler difference.
            // DOTween takes the shortest way for Fast.
            return DOTween.To(t => target.localRotation = Quaternion.Euler(t >= 1 ? endValue : Vector3.Lerp(start, endValue, t)), duration);
        }

        /// <summary>Shakes back and forth vibrato times and ends where it started.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 start = target.localRotation.eulerAngles;
            // randomness and fadeOut are ignored, so the shake is a fixed sine that never dies
            // down. DOTween randomizes the shake and, with fadeOut, lets it fade out.
            return DOTween.To(t => target.localRotation = Quaternion.Euler(t >= 1 ? start
                : start + strength * (float)Math.Sin(t * Math.PI * 2 * Math.Max(vibrato, 1))), duration).SetEase(Ease.Linear);
        }
    }
}
