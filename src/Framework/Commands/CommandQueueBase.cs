using System;
using System.Collections.Generic;

namespace Pelsara.Framework.Commands
{
    /// <summary>
    /// Commands wait in the order they were added; executed ones are kept so they can be reverted
    /// last first, and a reverted command goes back to the front of the waiting ones.
    /// </summary>
    public class CommandQueueBase
    {
        private readonly List<ICommand> executeQueue = new List<ICommand>();
        private readonly Stack<ICommand> revertQueue = new Stack<ICommand>();

        public void AddCommand(ICommand command)
        {
            executeQueue.Add(command);
        }

        /// <summary>
        /// Executes the waiting commands one after another, each once the one before has called
        /// back, then calls back.
        /// </summary>
        protected void ExecuteNextCommand(Action callback)
        {
            if (executeQueue.Count == 0)
            {
                callback.Dispatch();
                return;
            }

            ICommand command = executeQueue[0];
            executeQueue.RemoveAt(0);
            command.Execute(() =>
            {
                revertQueue.Push(command);
                ExecuteNextCommand(callback);
            });
        }

        /// <summary>
        /// Reverts the executed commands, the last one first, then calls back.
        /// </summary>
        protected void RevertLastCommand(Action callback)
        {
            if (revertQueue.Count == 0)
            {
                callback.Dispatch();
                return;
            }

            ICommand command = revertQueue.Pop();
            command.Revert(() =>
            {
                executeQueue.Insert(0, command);
                RevertLastCommand(callback);
            });
        }
    }
}
