// Stand-in for the DOTween tweening library (DG.Tweening): the shortcuts the scripts call. Tweens
// advance on the engine clock, ease linearly, and end on their exact end value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InCubic, OutCubic, OutQuad, OutQuart, OutBack }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, finished;
        internal TweenCallback onComplete;

        public bool IsPlaying() { return !finished; }
    }

    public sealed class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 startValue, endValue;
        internal bool punch;

        internal void Update(float dt)
        {
            if (target is UnityEngine.Object o && !o) { finished = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                startValue = getter();
                if (relative) endValue = startValue + endValue;
            }
            float t = duration <= 0 ? loops : (elapsed - delay) / duration;
            if (t >= loops)
            {
                finished = true;
                bool backAtStart = punch || (loopType == LoopType.Yoyo && loops % 2 == 0);
                setter(backAtStart ? startValue : endValue);
                onComplete?.Invoke();
                return;
            }
            float p = t - (int)t;
            if (loopType == LoopType.Yoyo && ((int)t) % 2 == 1) p = 1 - p;
            setter(punch
                ? startValue + endValue * (Mathf.Sin(p * Mathf.PI) * (1 - p))
                : startValue + (endValue - startValue) * p);
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween() { Engine.TweenPhase += dt => { foreach (Tweener t in tweens.ToList()) t.Update(dt); tweens.RemoveAll(t => t.finished); }; }

        internal static Tweener Add(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool punch = false)
        {
            var t = new Tweener { target = target, getter = getter, setter = setter, endValue = end, duration = duration, punch = punch };
            tweens.Add(t);
            return t;
        }

        public static bool IsTweening(object targetOrId) { return tweens.Any(t => !t.finished && t.target == targetOrId); }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tweener t in tweens.Where(t => !t.finished && t.target == target)) { t.finished = true; n++; }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored here, so every tween moves linearly; DOTween applies the chosen
        /// curve.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }

        /// <summary>Jumps to the given end value now and tweens back to where the target was.</summary>
        public static Tweener From(this Tweener t)
        {
            Vector3 current = t.getter();
            t.setter(t.relative ? current + t.endValue : t.endValue);
            t.endValue = current;
            t.relative = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 X(float x) { return new Vector3(x, 0, 0); }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            // Snapping is ignored in this stub; DOTween rounds the values to whole numbers when it
            // is true.
            return DOTween.Add(t, () => X(t.localPosition.x), v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), X(endValue), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(t, () => X(t.localPosition.y), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z), X(endValue), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(t, () => X(t.anchoredPosition.x), v => t.anchoredPosition = new Vector2(v.x, t.anchoredPosition.y), X(endValue), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(t, () => X(t.anchoredPosition.y), v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v.x), X(endValue), duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, Vector3.one * endValue, duration);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // Vibrato and elasticity are ignored: the stub makes one swell that fades back to the
            // start, while DOTween shakes back and forth vibrato times.
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, punch, duration, true);
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, punch, duration, true);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return DOTween.Add(image, () => X(image.color.a), v => image.color = new Color(image.color.r, image.color.g, image.color.b, v.x), X(endValue), duration);
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return DOTween.Add(group, () => X(group.alpha), v => group.alpha = v.x, X(endValue), duration);
        }

        public static Tweener DOValue(this Slider slider, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(slider, () => X(slider.value), v => slider.value = v.x, X(endValue), duration);
        }

        /// <summary>
        /// Complete is ignored: the stub only stops the tweens where they are and calls no
        /// OnComplete, while DOTween with true first jumps them to their end and fires their
        /// callbacks.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target); }
    }
}
