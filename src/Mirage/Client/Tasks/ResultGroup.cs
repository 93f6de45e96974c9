using System;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Gathers results that belong together from the match's result queue and hands the group to
    /// the callback with the action that lets the queue go on.
    /// </summary>
    public abstract class ResultGroup<T> where T : ResultGroup<T>
    {
        protected GameResultQueue resultQueue;
        protected Action<T, Action> callback;

        protected ResultGroup(Action<T, Action> callback)
        {
            this.callback = callback;
            resultQueue = Service<IGameService>.Instance.GameResultQueue;
        }

        /// <summary>
        /// Stops listening to the queue.
        /// </summary>
        public abstract void RemoveListeners();
    }
}
