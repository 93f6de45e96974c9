using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Promises
{
    /// <summary>
    /// A promise without a value. Handlers added while it is pending run when it settles, handlers
    /// added later run at once; a handler that throws rejects the promise its Then returned. Then and
    /// Catch pass a rejection on down the chain; Done ends the chain and logs a rejection nobody
    /// handled. It settles once only. Yielded from a coroutine, it waits until it has settled.
    /// </summary>
    public class Promise : CustomYieldInstruction, IPromise, IPendingPromise, IPromiseInfo
    {
        internal static int nextId;

        private readonly List<Action> handlers = new List<Action>();
        private Exception rejection;

        public Promise()
        {
            Id = ++nextId;
        }

        public int Id { get; }

        public string Name { get; private set; }

        public PromiseState CurState { get; private set; }

        public override bool keepWaiting
        {
            get { return CurState == PromiseState.Pending; }
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>
        /// Resolves when every promise has resolved (at once for none); rejects with the first
        /// rejection.
        /// </summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var result = new Promise();
            IPromise[] all = promises.ToArray();
            int remaining = all.Length;
            if (remaining == 0)
            {
                result.Resolve();
            }
            foreach (IPromise promise in all)
            {
                promise.Then(() =>
                {
                    if (--remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, result.RejectIfPending);
            }
            return result;
        }

        /// <summary>
        /// Calls each function once the promise of the one before has resolved; the first rejection
        /// skips the rest.
        /// </summary>
        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            return fns.Aggregate(Resolved(), (previous, fn) => previous.Then(fn));
        }

        /// <summary>
        /// Runs the coroutine as a routine: resolves when it has run to its end, rejects if it is
        /// stopped before (an exception in it stops it).
        /// </summary>
        public static IPromise Routine(System.Collections.IEnumerator routine)
        {
            var promise = new Promise();
            Pelsara.Framework.Routines.Routine running = Pelsara.Framework.Routines.Routine.Start(routine);
            running.OnFinishedEvent += promise.Resolve;
            running.OnEndedEvent += () => promise.RejectIfPending(new OperationCanceledException("The routine was stopped"));
            return promise;
        }

        public static IPromise RoutineWaitForSeconds(float seconds)
        {
            var promise = new Promise();
            Pelsara.Framework.Routines.Routine.WaitForSeconds(seconds, promise.Resolve);
            return promise;
        }

        public void Resolve()
        {
            Settle(PromiseState.Resolved, null);
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, ex);
        }

        /// <summary>
        /// Follows this promise, but rejects with a TimeoutException if it is still pending after
        /// seconds of real time; code tells the caller's sites apart in the message.
        /// </summary>
        public IPromise Timeout(float seconds, int code)
        {
            var result = new Promise();
            Pelsara.Framework.Routines.Routine timer = Pelsara.Framework.Routines.Routine.WaitForSeconds(seconds, true, () =>
                result.RejectIfPending(new TimeoutException(string.Format("Promise {0} timed out after {1} s (code {2})", Id, seconds, code))));
            Done(() =>
            {
                timer.Stop();
                if (result.CurState == PromiseState.Pending)
                {
                    result.Resolve();
                }
            }, ex =>
            {
                timer.Stop();
                result.RejectIfPending(ex);
            });
            return result;
        }

        public IPromise WithName(string name)
        {
            Name = name;
            return this;
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            Handle(onResolved ?? delegate { }, onRejected ?? Debug.LogException, Debug.LogException);
        }

        public void Done(Action onResolved)
        {
            Done(onResolved, null);
        }

        public void Done()
        {
            Done(null, null);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Then(() => { }, onRejected);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Action onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise<ConvertedT>();
            Handle(() => onResolved().Then(result.Resolve, result.Reject), Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Handle(() => onResolved().Then(result.Resolve, result.Reject), Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Handle(() =>
            {
                onResolved();
                result.Resolve();
            }, Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => All(chain()));
        }

        public IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain)
        {
            return Then(() => Promise<ConvertedT>.All(chain()));
        }

        public IPromise ThenSequence(Func<IEnumerable<Func<IPromise>>> chain)
        {
            return Then(() => Sequence(chain()));
        }

        public IPromise ThenRace(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => Race(chain()));
        }

        public IPromise<ConvertedT> ThenRace<ConvertedT>(Func<IEnumerable<IPromise<ConvertedT>>> chain)
        {
            return Then(() => Promise<ConvertedT>.Race(chain()));
        }

        /// <summary>
        /// Settles as the first of the promises to settle.
        /// </summary>
        internal static IPromise Race(IEnumerable<IPromise> promises)
        {
            var result = new Promise();
            foreach (IPromise promise in promises)
            {
                promise.Then(() =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, result.RejectIfPending);
            }
            return result;
        }

        internal static Action<Exception> Forward(IRejectable result, Action<Exception> onRejected)
        {
            return ex =>
            {
                if (onRejected != null)
                {
                    onRejected(ex);
                }
                result.Reject(ex);
            };
        }

        internal void RejectIfPending(Exception ex)
        {
            if (CurState == PromiseState.Pending)
            {
                Reject(ex);
            }
        }

        /// <summary>
        /// Runs onResolved or onRejected once settled; an exception either throws goes to onError.
        /// </summary>
        private void Handle(Action onResolved, Action<Exception> onRejected, Action<Exception> onError)
        {
            Action handler = () =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        onResolved();
                    }
                    else
                    {
                        onRejected(rejection);
                    }
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            };
            if (CurState == PromiseState.Pending)
            {
                handlers.Add(handler);
            }
            else
            {
                handler();
            }
        }

        private void Settle(PromiseState state, Exception ex)
        {
            if (CurState != PromiseState.Pending)
            {
                throw new InvalidOperationException(string.Format("Promise {0} is already {1}", Id, CurState));
            }
            CurState = state;
            rejection = ex;
            foreach (Action handler in handlers)
            {
                handler();
            }
            handlers.Clear();
        }
    }
}
