using System;
using Pelsara.Framework.Enums;

namespace Pelsara.Mirage.Client.Results
{    
    /// <summary>
    /// An instantaneous result function does not need any long running tasks to complete, and is therefore
    /// completed immediatly. The resulthandler is directly invoked.
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    public class InstantResultFunction<TResult> : ResultFunction<TResult> where TResult : GameResult
    {
        private InstantResultHandler<TResult> resultHandler;
        /// <summary>
        /// Exposed as MulticastDelegate so callers can read the handler without knowing the result
        /// type.
        /// </summary>
        public override MulticastDelegate ResultHandler { get { return resultHandler; } }

        public InstantResultFunction(InstantResultHandler<TResult> resultHandler, ResultValidator<TResult> resultValidator) : base(resultValidator)
        {
            this.resultHandler = resultHandler;
        }

        /// <summary>
        /// The handler runs synchronously and the task is finished straight after it returns. If
        /// the handler throws, finishTask is never called.
        /// </summary>
        public override void Invoke(TResult gameResult, Action finishTask)
        {
            resultHandler.Invoke(gameResult);
            finishTask();
        }
    }

    /// <summary>
    /// An async result function needs to take a while to complete. It is therefore only marked complete once the resulthandler invokes its
    /// finishTask delegate.
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    public class AsyncResultFunction<TResult> : ResultFunction<TResult> where TResult : GameResult
    {
        private AsyncResultHandler<TResult> resultHandler;
        public override MulticastDelegate ResultHandler { get { return resultHandler; } }

        public AsyncResultFunction(AsyncResultHandler<TResult> resultHandler, ResultValidator<TResult> resultValidator) : base(resultValidator)
        {
            this.resultHandler = resultHandler;
        }

        /// <summary>
        /// Completion is left entirely to the handler. If it never calls finishTask, the task never
        /// finishes and neither does any composite waiting on it.
        /// </summary>
        public override void Invoke(TResult gameResult, Action finishTask)
        {            
            resultHandler.Invoke(gameResult, finishTask);
        }
    }

    /// <summary>
    /// A result function for a certain game result type (and all game results of types that derive from it).
    /// It has associated logic to validate whether a result handler should be invoked for a given result type.
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    public abstract class ResultFunction<TResult> : ResultFunction where TResult : GameResult
    {
        private ResultValidator<TResult> resultValidator;
        
        public abstract MulticastDelegate ResultHandler { get; }
        public abstract void Invoke(TResult gameResult, Action finishTask);

        public MulticastDelegate ResultValidator { get { return resultValidator; } }

        public ResultFunction(ResultValidator<TResult> resultValidator)
        {
            this.resultValidator = resultValidator;
        }

        /// <summary>
        /// A missing validator accepts every result.
        /// </summary>
        public bool Validate(TResult gameResult)
        {
            return resultValidator == null || resultValidator(gameResult);
        }
    }

    public abstract class ResultFunction
    {}
}
