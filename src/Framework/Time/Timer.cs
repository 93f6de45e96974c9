using System;
using Pelsara.Framework.Routines;

namespace Pelsara.Framework.Time
{
    /// <summary>
    /// Measures game time from its start against a duration.
    /// </summary>
    public class Timer
    {
        private readonly float startTime;
        private readonly float duration;

        private Timer(float duration)
        {
            startTime = UnityEngine.Time.time;
            this.duration = duration;
        }

        /// <summary>
        /// Seconds since the timer started.
        /// </summary>
        public float CurrentTime
        {
            get { return UnityEngine.Time.time - startTime; }
        }

        public bool IsFinished
        {
            get { return CurrentTime >= duration; }
        }

        public static Timer StartTimer(float duration)
        {
            return new Timer(duration);
        }

        /// <summary>
        /// Calls onFinished once the duration has passed.
        /// </summary>
        public static Timer StartTimer(float duration, Action onFinished)
        {
            Routine.WaitForSeconds(duration, onFinished);
            return new Timer(duration);
        }
    }
}
