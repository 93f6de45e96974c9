/*
 * A promise that carries a value. Each Then overload creates a result promise and, through Handle,
 * registers a handler that calls onResolved with the stored value or onRejected with the stored
 * exception. Settle records the state, value and exception a single time, then runs the handlers
 * queued while pending, in the order they were added. All and Race combine several promises by
 * attaching handlers to each one. They settle their result through a pending check or
 * RejectIfPending, because a second settle throws. Ids come from Promise.nextId, so the two
 * promise kinds share one counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Promises
{
    /// <summary>
    /// A promise of a value, with the rules of Promise: handlers run once it settles (at once if
    /// it has), a throwing handler rejects the promise its Then returned, Then and Catch pass a
    /// rejection on, Done logs a rejection nobody handled, and it settles once only.
    /// </summary>
    public class Promise<PromisedT> : IPromise<PromisedT>, IPendingPromise<PromisedT>, IPromiseInfo
    {
        /// <summary>
        /// Filled only while pending. Settle runs these handlers once, in order, and then empties
        /// the list.
        /// </summary>
        private readonly List<Action> handlers = new List<Action>();
        /// <summary>
        /// Handlers read this only after Settle has set it. It stays default when the promise is
        /// rejected.
        /// </summary>
        private PromisedT value;
        private Exception rejection;

        public Promise()
        {
            // The counter is shared with the valueless Promise, so an id is never reused across
            // the two kinds. The first promise created gets 1.
            Id = ++Promise.nextId;
        }

        public int Id { get; }

        public string Name { get; private set; }

        public PromiseState CurState { get; private set; }

        public static IPromise<PromisedT> Resolved(PromisedT promisedValue)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(promisedValue);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            var promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>
        /// Resolves with every value, in the given order, once all have resolved; rejects with the
        /// first rejection.
        /// </summary>
        internal static IPromise<IEnumerable<PromisedT>> All(IEnumerable<IPromise<PromisedT>> promises)
        {
            var result = new Promise<IEnumerable<PromisedT>>();
            IPromise<PromisedT>[] all = promises.ToArray();
            // Slots are indexed by input position. If inputs 0, 1 and 2 resolve in the order 2, 0,
            // 1, remaining goes 3, 2, 1, 0 and the values still come out in input order.
            var values = new PromisedT[all.Length];
            int remaining = all.Length;
            // With no promises the result resolves at once with an empty array, and the loop below
            // does nothing.
            if (remaining == 0)
            {
                result.Resolve(values);
            }
            for (int i = 0; i < all.Length; i++)
            {
                // A copy is needed because the for variable is shared by every closure. Without
                // it, every handler would write to slot all.Length.
                int index = i;
                all[i].Then(v =>
                {
                    values[index] = v;
                    // The pending check matters because an earlier rejection may already have
                    // settled the result, and Resolve would then throw. Only the first rejection
                    // reaches the result.
                    if (--remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(values);
                    }
                }, result.RejectIfPending);
            }
            return result;
        }

        /// <summary>
        /// Settles as the first of the promises to settle.
        /// </summary>
        internal static IPromise<PromisedT> Race(IEnumerable<IPromise<PromisedT>> promises)
        {
            // With no promises this result never settles.
            var result = new Promise<PromisedT>();
            foreach (IPromise<PromisedT> promise in promises)
            {
                promise.Then(v =>
                {
                    // Only the first resolution counts. Later ones are dropped instead of throwing
                    // on a second Resolve.
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(v);
                    }
                }, result.RejectIfPending);
            }
            return result;
        }

        public void Resolve(PromisedT promisedValue)
        {
            // Throws InvalidOperationException if the promise has already resolved or rejected.
            Settle(PromiseState.Resolved, promisedValue, null);
        }

        public void Reject(Exception ex)
        {
            Settle(PromiseState.Rejected, default(PromisedT), ex);
        }

        public IPromise<PromisedT> WithName(string name)
        {
            Name = name;
            return this;
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            // No result promise is made, so the chain ends here. A missing onRejected, or an
            // exception thrown by either callback, goes to Debug.LogException.
            Handle(onResolved ?? delegate { }, onRejected ?? Debug.LogException, Debug.LogException);
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done()
        {
            Done(null, null);
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            // On resolve the value passes through unchanged. On rejection, onRejected runs and
            // Forward then rejects the returned promise with the same exception.
            return Then(v => { }, onRejected);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise<ConvertedT>();
            // The result follows the promise that onResolved returns. If onResolved throws,
            // Handle's onError rejects the result. If onRejected throws inside Forward, the result
            // rejects with that new exception.
            Handle(v => onResolved(v).Then(result.Resolve, result.Reject), Promise.Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            Handle(v => onResolved(v).Then(result.Resolve, result.Reject), Promise.Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise<PromisedT> Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise<PromisedT>();
            Handle(v =>
            {
                onResolved(v);
                // The same value is passed on after onResolved runs. If onResolved throws, the
                // result is rejected with that exception instead.
                result.Resolve(v);
            }, Promise.Forward(result, onRejected), result.Reject);
            return result;
        }

        public IPromise<ConvertedT> Transform<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            var result = new Promise<ConvertedT>();
            // There is no rejection callback: a rejection, or an exception from transform, goes
            // straight to result.Reject.
            Handle(v => result.Resolve(transform(v)), result.Reject, result.Reject);
            return result;
        }

        public IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain)
        {
            // chain is called only after this promise resolves, and with its value.
            return Then(v => Promise<ConvertedT>.All(chain(v)));
        }

        public IPromise ThenAll(Func<PromisedT, IEnumerable<IPromise>> chain)
        {
            return Then(v => Promise.All(chain(v)));
        }

        public IPromise<ConvertedT> ThenRace<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain)
        {
            return Then(v => Promise<ConvertedT>.Race(chain(v)));
        }

        public IPromise ThenRace(Func<PromisedT, IEnumerable<IPromise>> chain)
        {
            return Then(v => Promise.Race(chain(v)));
        }

        /// <summary>
        /// All and Race reject through this so that a second input's rejection is ignored instead
        /// of throwing.
        /// </summary>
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
        private void Handle(Action<PromisedT> onResolved, Action<Exception> onRejected, Action<Exception> onError)
        {
            Action handler = () =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        // The value is read when the handler runs, after Settle has stored it, not
                        // when the handler was registered.
                        onResolved(value);
                    }
                    else
                    {
                        // Handlers run only after settling, so any state other than Resolved here
                        // means Rejected.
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
                // On a settled promise the callbacks run before Then returns.
                handler();
            }
        }

        private void Settle(PromiseState state, PromisedT promisedValue, Exception ex)
        {
            if (CurState != PromiseState.Pending)
            {
                // Any second settle throws, including a Resolve after a Reject.
                throw new InvalidOperationException(string.Format("Promise {0} is already {1}", Id, CurState));
            }
            // The state is set before the handlers run. A Then called inside a handler therefore
            // runs at once instead of adding to the list being enumerated.
            CurState = state;
            value = promisedValue;
            rejection = ex;
            foreach (Action handler in handlers)
            {
                handler();
            }
            handlers.Clear();
        }
    }
}
