// Stands in for DOTween's settings, control and shortcut extension methods (TweenSettingsExtensions, TweenExtensions, ShortcutExtensions, DOTweenModuleUI).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        /// <summary>
        /// loopType is ignored in this stub, so every loop type behaves the same. DOTween applies
        /// Yoyo and Incremental loops differently.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        /// <summary>Jumps the target to the given end value (added to the current one when relative) now and tweens it back to its current value.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener { t.SetFrom(isRelative); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Insert(s.duration, t, null); return s; }

        public static Sequence Join(this Sequence s, Tween t) { s.Join(t); return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Insert(atPosition, t, null); return s; }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Insert(s.duration, null, callback); return s; }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Insert(atPosition, null, callback); return s; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.isPlaying = t.active; return t; }

        public static T Pause<T>(this T t) where T : Tween { t.isPlaying = false; return t; }

        public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }

        public static void Complete(this Tween t, bool withCallbacks = false) { t?.Complete(withCallbacks); }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            t.Rewind0();
            if (!includeDelay) t.delayElapsed = t.delay;
            t.isPlaying = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!t.active) return;
            t.Rewind0();
            t.isPlaying = false;
        }

        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying; }

        public static bool IsComplete(this Tween t) { return t.isComplete; }

        public static bool IsActive(this Tween t) { return t.active; }

        public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.duration; }

        public static float Elapsed(this Tween t, bool includeLoops = true) { return includeLoops ? t.elapsed : t.position; }

        public static int CompletedLoops(this Tween t) { return t.completedLoops; }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitUntil(() => !t.active || t.isComplete); }
    }

    public static class ShortcutExtensions
    {
        private static T Target<T>(T t, object target) where T : Tween { t.target = target; return t; }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.KillTarget(target, complete); }

        public static int DOKill(this Material target, bool complete = false) { return DOTween.KillTarget(target, complete); }

        /// <summary>
        /// snapping is accepted but ignored in this stub. In DOTween it rounds each tweened value
        /// to a whole number.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.position, x => t.position = x, endValue, duration), t); }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration), t); }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration), t); }

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.position.z, z => t.position = new Vector3(t.position.x, t.position.y, z), endValue, duration), t); }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.localPosition, x => t.localPosition = x, endValue, duration), t); }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration), t); }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration), t); }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Target(DOTween.To(() => t.localScale, x => t.localScale = x, endValue, duration), t); }

        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) { return Target(DOTween.To(() => t.rotation, x => t.rotation = x, Quaternion.Euler(endValue), duration), t); }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) { return Target(DOTween.To(() => t.localRotation, x => t.localRotation = x, Quaternion.Euler(endValue), duration), t); }

        /// <summary>Turns the transform to face a world point, the facing read when the tween starts.</summary>
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            // axisConstraint is ignored in this stub. In DOTween it limits the turn to one axis.
            Quaternion from = t.rotation, to = t.rotation;
            return Target(DOTween.To(() =>
            {
                from = t.rotation;
                Vector3 dir = towards - t.position;
                to = dir == Vector3.zero ? from : Quaternion.LookRotation(dir);
                return 0f;
            }, x => t.rotation = Quaternion.Slerp(from, to, x), 1f, duration), t);
        }

        /// <summary>Swings the scale around its value at the start and back to it.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is ignored in this stub. In DOTween it sets how far the punch swings back
            // past the start.
            Vector3 start = t.localScale;
            return Target(DOTween.To(() => { start = t.localScale; return 0f; }, x => t.localScale = start + punch * ((float)Math.Sin(x * Math.PI * (vibrato + 1)) * (1f - x)), 1f, duration).SetEase(Ease.Linear), t);
        }

        /// <summary>Moves the position by random offsets around its start, ending back on it.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored in this stub, and a new random offset is drawn
            // every step. In DOTween, vibrato sets how many shakes happen.
            Vector3 start = t.position;
            return Target(DOTween.To(() => { start = t.position; return 0f; }, x =>
            {
                float f = x >= 1f ? 0f : fadeOut ? 1f - x : 1f;
                t.position = start + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * f;
            }, 1f, duration).SetEase(Ease.Linear), t);
        }

        /// <summary>Turns the rotation by random angles around its start, ending back on it.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // vibrato and randomness are ignored here too. A fresh random angle is drawn every
            // step, unlike DOTween, where vibrato sets the number of shakes.
            Quaternion start = t.localRotation;
            return Target(DOTween.To(() => { start = t.localRotation; return 0f; }, x =>
            {
                float f = (x >= 1f ? 0f : fadeOut ? 1f - x : 1f) * strength;
                t.localRotation = start * Quaternion.Euler(UnityEngine.Random.Range(-f, f), UnityEngine.Random.Range(-f, f), UnityEngine.Random.Range(-f, f));
            }, 1f, duration).SetEase(Ease.Linear), t);
        }

        public static Tweener DOFloat(this Material m, float endValue, string property, float duration) { return Target(DOTween.To(() => m.GetFloat(property), x => m.SetFloat(property, x), endValue, duration), m); }
    }

    public static class DOTweenModuleUI
    {
        private static T Target<T>(T t, object target) where T : Tween { t.target = target; return t; }

        public static Tweener DOFade(this CanvasGroup c, float endValue, float duration) { return Target(DOTween.To(() => c.alpha, x => c.alpha = x, endValue, duration), c); }

        public static Tweener DOFade(this Graphic g, float endValue, float duration) { return Target(DOTween.To(() => g.color.a, x => g.color = new Color(g.color.r, g.color.g, g.color.b, x), endValue, duration), g); }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) { return Target(DOTween.To(() => g.color, x => g.color = x, endValue, duration), g); }

        public static Tweener DOFillAmount(this Image i, float endValue, float duration) { return Target(DOTween.To(() => i.fillAmount, x => i.fillAmount = x, endValue, duration), i); }

        /// <summary>
        /// As with DOMove, snapping has no effect in this stub.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform r, Vector2 endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => r.anchoredPosition, x => r.anchoredPosition = x, endValue, duration), r); }

        public static Tweener DOAnchorPosX(this RectTransform r, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => r.anchoredPosition.x, x => r.anchoredPosition = new Vector2(x, r.anchoredPosition.y), endValue, duration), r); }

        public static Tweener DOAnchorPosY(this RectTransform r, float endValue, float duration, bool snapping = false) { return Target(DOTween.To(() => r.anchoredPosition.y, y => r.anchoredPosition = new Vector2(r.anchoredPosition.x, y), endValue, duration), r); }

        public static Tweener DOAnchorMin(this RectTransform r, Vector2 endValue, float duration) { return Target(DOTween.To(() => r.anchorMin, x => r.anchorMin = x, endValue, duration), r); }

        public static Tweener DOAnchorMax(this RectTransform r, Vector2 endValue, float duration) { return Target(DOTween.To(() => r.anchorMax, x => r.anchorMax = x, endValue, duration), r); }

        public static Tweener DOSizeDelta(this RectTransform r, Vector2 endValue, float duration) { return Target(DOTween.To(() => r.sizeDelta, x => r.sizeDelta = x, endValue, duration), r); }

        public static Tweener DOPivot(this RectTransform r, Vector2 endValue, float duration) { return Target(DOTween.To(() => r.pivot, x => r.pivot = x, endValue, duration), r); }
    }
}
