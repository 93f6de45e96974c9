// Stands in for DOTween's Tween, Tweener and Sequence: timed interpolation with delay, loops, ease and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Interpolates values over time: each tween hands itself to DOTween.Add when built, Step uses
    /// up the delay and passes the rest of the time to Goto, and Goto applies the eased value,
    /// fires onUpdate and, at the end, fires onComplete and kills a top-level auto-kill tween. A
    /// Sequence takes its tweens out through DOTween.Remove and drives them, along with its timed
    /// callbacks, from its own Apply.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InCubic, OutCubic, InOutCubic, OutQuint, InExpo, OutExpo, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack, OutBounce, Flash }

    /// <summary>
    /// Only Restart exists here, while DOTween's LoopType also has Yoyo and Incremental.
    /// </summary>
    public enum LoopType { Restart }

    /// <summary>
    /// Only None exists here, while DOTween's AxisConstraint also has X, Y, Z and W.
    /// </summary>
    public enum AxisConstraint { None }

    public abstract class Tween
    {
        public bool active = true;
        public bool playedOnce;
        public float position;
        internal float delay, delayElapsed, duration, elapsed;
        internal int loops = 1, completedLoops;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, independentUpdate, isPlaying = true, isComplete, skipCallbacks;
        internal object target;
        internal Sequence parent;
        internal TweenCallback onComplete, onUpdate;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Advances by one frame's time: the delay first, then the loops.</summary>
        internal void Step(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Moves to a time after the delay, applying the value and firing update and completion.</summary>
        internal void Goto(float to)
        {
            bool done = loops >= 0 && to >= FullDuration;
            if (done && isComplete) return;
            if (done) to = FullDuration;
            playedOnce = true;
            int loop = done ? Math.Max(loops - 1, 0) : duration > 0 ? (int)(to / duration) : 0;
            if (loop > completedLoops) LoopRestart();
            completedLoops = loop;
            elapsed = to;
            position = to - loop * duration;
            Apply(position);
            if (onUpdate != null) onUpdate();
            if (!done) return;
            isComplete = true;
            completedLoops = loops;
            if (onComplete != null) onComplete();
            if (parent == null && autoKill) Kill(false);
        }

        /// <summary>Puts the tween back at its start without firing callbacks.</summary>
        internal virtual void Rewind0()
        {
            delayElapsed = elapsed = position = 0;
            completedLoops = 0;
            isComplete = false;
        }

        internal virtual void LoopRestart()
        {
        }

        internal abstract void Apply(float time);

        internal virtual void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete(true);
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
        }

        /// <summary>Jumps to the end; a sequence's own callbacks run only when withCallbacks is set.</summary>
        internal void Complete(bool withCallbacks)
        {
            if (!active || loops < 0) return;
            delayElapsed = delay;
            skipCallbacks = !withCallbacks;
            Goto(FullDuration);
            skipCallbacks = false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (float)Math.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1f - (float)Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1 - t, 5);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2;
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: return 1f + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2 * t) / 2 : 0.5f + Evaluate(Ease.OutBack, 2 * t - 1) / 2;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                // Flash falls to this linear default here, unlike DOTween, which gives Flash its
                // own curve.
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool started, isFrom;

        internal abstract void SetFrom(bool isRelative);
    }

    /// <summary>A timeline of nested tweens, callbacks and intervals.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Item> items = new List<Item>();
        private float lastTime = -1f, lastTweenTime;

        private class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Insert(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.parent = this;
                if (tween.loops < 0) tween.loops = 1;
            }
            items.Add(new Item { time = time, tween = tween, callback = callback });
            if (tween != null) lastTweenTime = time;
            duration = Math.Max(duration, time + (tween == null ? 0 : tween.delay + tween.FullDuration));
        }

        internal void Join(Tween tween)
        {
            Insert(lastTweenTime, tween, null);
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        internal override void Apply(float time)
        {
            foreach (var item in items)
            {
                if (item.callback != null)
                {
                    if (lastTime < item.time && item.time <= time && !skipCallbacks) item.callback();
                }
                else if (item.tween != null)
                {
                    float local = time - item.time - item.tween.delay;
                    if (local >= 0) item.tween.Goto(Math.Min(local, item.tween.FullDuration));
                }
            }
            lastTime = time;
        }

        internal override void LoopRestart()
        {
            Apply(duration);
            RewindItems();
        }

        internal override void Rewind0()
        {
            base.Rewind0();
            RewindItems();
        }

        private void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null) items[i].tween.Rewind0();
            }
            lastTime = -1f;
        }

        internal override void Kill(bool complete)
        {
            base.Kill(complete);
            foreach (var item in items)
            {
                if (item.tween != null) item.tween.active = false;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    /// <summary>Tweens one value of type T from its start (read when the tween starts) to its end.</summary>
    public sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T startValue, endValue;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void SetFrom(bool isRelative)
        {
            isFrom = true;
            startValue = isRelative ? (T)((dynamic)getter() + endValue) : endValue;
            endValue = getter();
            setter(startValue);
        }

        internal override void Apply(float time)
        {
            if (!started)
            {
                started = true;
                if (!isFrom) startValue = getter();
            }
            float t = duration > 0 ? time / duration : 1f;
            setter(t >= 1f ? lerp(startValue, endValue, 1f) : lerp(startValue, endValue, Evaluate(ease, t)));
        }

        internal override void Rewind0()
        {
            base.Rewind0();
            if (started) setter(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of a vector tween (the code imports this namespace, uses no member of it).</summary>
    public struct VectorOptions
    {
        /// <summary>
        /// Only the axis constraint is kept here, while DOTween's VectorOptions also has a snapping
        /// flag.
        /// </summary>
        public AxisConstraint axisConstraint;
    }
}
