/*
 * Time-based promises: fixed waits and predicate waits over TimeData, advanced by Update.
 */
using System;

namespace Promises
{
    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        IPromise WaitWhile(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
    }
}
