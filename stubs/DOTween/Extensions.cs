// Replacement for DOTween (DG.Tweening): the extension methods the game calls, the DO... shortcuts
// that start tweens on components and the settings and controls chained onto tweens.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // The scale swings around its start by punch, decaying, and ends back at the start.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration) =>
            DOTween.To(target, () => target.localScale, v => target.localScale = v,
                (start, p, t) => start + p * (Mathf.Sin(t * 10f * Mathf.PI) * (1f - t)), null, punch, duration);

        // Straight segments from the current position through each waypoint, at constant speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration)
        {
            Vector3[] wps = (Vector3[])path.Clone();
            return DOTween.To(target, () => target.position, v => target.position = v,
                (start, end, t) => PathPoint(start, wps, t), null, wps.Length > 0 ? wps[wps.Length - 1] : Vector3.zero,
                duration);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.ForTarget(target, t =>
        {
            if (complete)
            {
                t.Complete(true);
            }
            t.Kill();
            return true;
        });

        public static int DOComplete(this Component target, bool withCallbacks = false) =>
            DOTween.ForTarget(target, t => !t.isComplete && t.Complete(withCallbacks));

        // Tweens the alpha of a colour property.
        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
            DOTween.To(target, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, duration);

        private static Vector3 PathPoint(Vector3 start, Vector3[] wps, float t)
        {
            float left = Mathf.Clamp01(t) * wps.Select((w, i) => Vector3.Distance(i == 0 ? start : wps[i - 1], w)).Sum();
            Vector3 prev = start;
            foreach (Vector3 w in wps)
            {
                float len = Vector3.Distance(prev, w);
                if (len > 0f && left <= len)
                {
                    return prev + (w - prev) * (left / len);
                }
                left -= len;
                prev = w;
            }
            return prev;
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) =>
            ShortcutExtensions.Alpha(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFaceFade(this TMP_Text target, float endValue, float duration) =>
            ShortcutExtensions.Alpha(target, () => target.faceColor, c => target.faceColor = c, endValue, duration);

        public static Tweener DOFaceColor(this TMP_Text target, Color endValue, float duration) =>
            DOTween.To(target, () => target.faceColor, c => target.faceColor = c, endValue, duration);

        public static Tweener DOOutlineColor(this TMP_Text target, Color endValue, float duration) =>
            DOTween.To(target, () => target.outlineColor, c => target.outlineColor = c, endValue, duration);

        public static Tweener DOScale(this TMP_Text target, float endValue, float duration)
        {
            Transform tr = target.transform;
            return DOTween.To(target, () => tr.localScale, v => tr.localScale = v,
                new Vector3(endValue, endValue, endValue), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            // DOTween refuses, with a warning, a tween that is already nested or a sequence that
            // has already started. This stub appends in every case.
            DOTween.Nest(t);
            return s.AddPart(t, null, 0f);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.AddPart(null, callback, 0f);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.AddPart(null, null, interval);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween =>
            Set(t, x => x.autoKill = autoKillOnCompletion);

        public static T SetDelay<T>(this T t, float delay) where T : Tween => Set(t, x => x.delay = delay);

        /// <summary>
        /// The stub's Ease holds only OutQuad, while DOTween offers many eases. OutQuad is the
        /// default in both.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, x => x.ease = ease);

        // loops -1: forever; 0 counts as 1.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween =>
            Set(t, x => { x.loops = loops == 0 ? 1 : loops; x.loopType = loopType; });

        public static T SetRelative<T>(this T t) where T : Tween => Set(t, x => x.isRelative = true);

        internal static T Set<T>(T t, Action<Tween> change) where T : Tween
        {
            change(t);
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween => TweenSettingsExtensions.Set(t, x => x.isPlaying = false);

        /// <summary>
        /// DOTween's Restart also takes a new delay to apply. This stub has no such parameter and
        /// keeps the delay already set.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true) => t.Restart(includeDelay);
    }
}
