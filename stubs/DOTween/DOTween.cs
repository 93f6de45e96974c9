// Stands in for DOTween's entry class and its update component: runs the live tweens on the frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent component;

        static DOTween()
        {
            PlayerLoop.OnReset += () => tweens.Clear();
        }

        internal static void Add(Tween tween)
        {
            if (component == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || !tween.isPlaying) continue;
                if (tween.target is Object o && o == null)
                {
                    tween.Kill(false);
                    continue;
                }
                tween.Step(tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (tween.active && Equals(tween.target, target))
                {
                    tween.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)System.Math.Round(a + (b - a) * t));
        }

        public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<Quaternion> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
        {
            return new TweenerCore<Quaternion>(getter, setter, endValue, duration, Quaternion.Slerp);
        }

        /// <summary>Tweens a virtual float from one value to another, handing each step to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return To(() => v, x => setter(v = x), endValue, duration);
        }
    }

    /// <summary>The hidden object whose Update runs the tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }
}
