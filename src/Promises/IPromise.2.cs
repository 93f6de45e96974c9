/*
 * Contract for a promise of a value. Then overloads chain actions or promise-returning functions,
 * optionally with a rejection handler. Transform maps the value to another type. ThenAll and
 * ThenRace build a collection of promises from the value. Catch takes a rejection handler, and
 * Done closes the chain.
 */
using System;
using System.Collections.Generic;

namespace Promises
{
    public interface IPromise<PromisedT>
    {
        IPromise<PromisedT> WithName(string name);
        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
        void Done(Action<PromisedT> onResolved);
        void Done();        
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);
        IPromise Then(Func<PromisedT, IPromise> onResolved);
        /// <summary>
        /// The Action overload keeps the same promised type, unlike the Func overloads above.
        /// </summary>
        IPromise<PromisedT> Then(Action<PromisedT> onResolved);
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Action<Exception> onRejected);
        IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected);
        IPromise<PromisedT> Then(Action<PromisedT> onResolved, Action<Exception> onRejected);
        IPromise<ConvertedT> Transform<ConvertedT>(Func<PromisedT, ConvertedT> transform);
        IPromise<IEnumerable<ConvertedT>> ThenAll<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain);
        IPromise ThenAll(Func<PromisedT, IEnumerable<IPromise>> chain);
        IPromise<ConvertedT> ThenRace<ConvertedT>(Func<PromisedT, IEnumerable<IPromise<ConvertedT>>> chain);
        IPromise ThenRace(Func<PromisedT, IEnumerable<IPromise>> chain);
    }
}
