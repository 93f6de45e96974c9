using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Framework.Routines
{
    /// <summary>
    /// A coroutine that needs no MonoBehaviour of its own: it runs on a hidden runner object, made
    /// on first use and again once destroyed. One started with a Unity object as owner stops when
    /// the owner is destroyed; an exception thrown in it is logged and stops it. Running to its end
    /// raises OnFinishedEvent, then OnEndedEvent; Stop raises OnEndedEvent only, Kill neither. A
    /// handler added after its event was raised runs at once. Yielded from a coroutine, it waits
    /// until the routine is no longer running.
    /// </summary>
    public class Routine : CustomYieldInstruction, IRoutineYield
    {
        private static RoutineRunner runner;
        private static int unpauseCount;

        private readonly IEnumerator enumerator;
        private readonly object owner;
        private Coroutine coroutine;
        private bool finished;
        private bool killed;
        private Action onFinished;
        private Action onEnded;

        private Routine(IEnumerator enumerator, object owner)
        {
            this.enumerator = enumerator;
            this.owner = owner;
        }

        public bool Running { get; private set; }

        public bool Stopped { get; private set; }

        public bool Ended { get; private set; }

        public override bool keepWaiting
        {
            get { return Running; }
        }

        public event Action OnFinishedEvent
        {
            add
            {
                if (!Ended)
                {
                    onFinished += value;
                }
                else if (finished)
                {
                    value();
                }
            }
            remove { onFinished -= value; }
        }

        public event Action OnEndedEvent
        {
            add
            {
                if (!Ended)
                {
                    onEnded += value;
                }
                else if (!killed)
                {
                    value();
                }
            }
            remove { onEnded -= value; }
        }

        private static RoutineRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    var gameObject = new GameObject("Routines");
                    UnityEngine.Object.DontDestroyOnLoad(gameObject);
                    runner = gameObject.AddComponent<RoutineRunner>();
                }
                return runner;
            }
        }

        public static Routine Start(IEnumerator enumerator)
        {
            return Start(enumerator, null);
        }

        public static Routine Start(IEnumerator enumerator, object owner)
        {
            var routine = new Routine(enumerator, owner);
            routine.Start();
            return routine;
        }

        public static Routine WaitForSeconds(float seconds)
        {
            return WaitForSeconds(seconds, false, null);
        }

        public static Routine WaitForSeconds(float seconds, Action callback)
        {
            return WaitForSeconds(seconds, false, callback);
        }

        /// <summary>
        /// Calls back after seconds of game time, or of real time if realtime is set.
        /// </summary>
        public static Routine WaitForSeconds(float seconds, bool realtime, Action callback)
        {
            return Start(Then(realtime ? new WaitForSecondsRealtime(seconds) : new UnityEngine.WaitForSeconds(seconds), callback));
        }

        /// <summary>
        /// Calls back after seconds of game time, unless the owner is destroyed first.
        /// </summary>
        public static Routine WaitForSeconds(object owner, float seconds, Action callback)
        {
            return Start(Then(new UnityEngine.WaitForSeconds(seconds), callback), owner);
        }

        public static Routine WaitForNumberOfFrames(int frames, Action callback)
        {
            return Start(WaitFrames(frames, callback));
        }

        /// <summary>
        /// Calls back once the application resumes from its next pause.
        /// </summary>
        public static Routine WaitForApplicationUnpaused(Action callback)
        {
            int unpauses = unpauseCount;
            return Start(Then(new WaitWhile(() => unpauseCount == unpauses), callback));
        }

        /// <summary>
        /// Calls back every frame, from now on, until stopped.
        /// </summary>
        public static Routine Update(Action callback)
        {
            return Update(null, callback);
        }

        public static Routine Update(object owner, Action callback)
        {
            return Start(EveryFrame(callback), owner);
        }

        /// <summary>
        /// Calls back every frame for seconds of game time, with NormalizedTime going from 0 up to
        /// 1, which the last call gets.
        /// </summary>
        public static Routine UpdateSeconds(float seconds, Action<RoutineTimer> callback)
        {
            return Start(EveryFrameFor(seconds, callback));
        }

        /// <summary>
        /// Runs the routine unless it is running.
        /// </summary>
        public void Start()
        {
            if (Running)
            {
                return;
            }
            Running = true;
            Stopped = Ended = finished = killed = false;
            coroutine = Runner.StartCoroutine(Run());
        }

        public void Stop()
        {
            if (!Running)
            {
                return;
            }
            if (runner != null)
            {
                runner.StopCoroutine(coroutine);
            }
            End(false);
        }

        internal void KillRunning()
        {
            if (Running)
            {
                killed = true;
                onFinished = onEnded = null;
                Stop();
            }
        }

        private IEnumerator Run()
        {
            while (Running)
            {
                if (owner is UnityEngine.Object unityOwner && unityOwner == null)
                {
                    Stop();
                    yield break;
                }
                bool more;
                try
                {
                    more = enumerator.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    yield break;
                }
                if (!more)
                {
                    End(true);
                    yield break;
                }
                yield return enumerator.Current;
            }
        }

        private void End(bool toTheEnd)
        {
            Running = false;
            Ended = true;
            Stopped = !toTheEnd;
            finished = toTheEnd;
            Action finishedHandlers = onFinished;
            Action endedHandlers = onEnded;
            onFinished = onEnded = null;
            if (toTheEnd && finishedHandlers != null)
            {
                finishedHandlers();
            }
            if (endedHandlers != null)
            {
                endedHandlers();
            }
        }

        private static IEnumerator Then(object wait, Action callback)
        {
            yield return wait;
            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator WaitFrames(int frames, Action callback)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            callback();
        }

        private static IEnumerator EveryFrame(Action callback)
        {
            while (true)
            {
                callback();
                yield return null;
            }
        }

        private static IEnumerator EveryFrameFor(float seconds, Action<RoutineTimer> callback)
        {
            var timer = new RoutineTimer();
            for (float time = 0f; time < seconds; time += UnityEngine.Time.deltaTime)
            {
                timer.NormalizedTime = time / seconds;
                callback(timer);
                yield return null;
            }
            timer.NormalizedTime = 1f;
            callback(timer);
        }

        /// <summary>
        /// The hidden object routines run on; it also counts the application's resumes.
        /// </summary>
        private class RoutineRunner : MonoBehaviour
        {
            private void OnApplicationPause(bool paused)
            {
                if (!paused)
                {
                    unpauseCount++;
                }
            }
        }
    }

    public static class RoutineExtensions
    {
        /// <summary>
        /// Kills the routine if it runs; a caller may hold no routine, and killing none does nothing.
        /// </summary>
        public static void Kill(this Routine routine)
        {
            if (routine != null)
            {
                routine.KillRunning();
            }
        }
    }

    /// <summary>
    /// What Routine.UpdateSeconds hands its callback each frame.
    /// </summary>
    public class RoutineTimer
    {
        public float NormalizedTime { get; internal set; }
    }
}
