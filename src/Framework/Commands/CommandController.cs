/*
 * Runs queued commands forward and back. Execute takes the front of the execute list and, once
 * that command calls back, pushes it on the revert stack; Revert pops the newest and puts it back
 * at the front. The mode and the caller's callback are kept in fields that the two callbacks read.
 * With autoMoveNext a run chains until its list is empty, then calls back once.
 */
using System;
using System.Collections.Generic;

namespace Pelsara.Framework.Commands
{
    /// <summary>
    /// Steps through its commands one at a time, or on to the end with autoMoveNext. A reverted
    /// command goes back to the front of the execute queue, so it is the next one executed.
    /// </summary>
    public class CommandController : ICommandService
    {
        private readonly List<ICommand> executeQueue = new List<ICommand>();
        private readonly Stack<ICommand> revertQueue = new Stack<ICommand>();

        private bool autoMoveNext;
        private Action callback;

        /// <summary>
        /// Protected, so an override of ExecuteCallback or RevertCallback can reach the command
        /// that just finished.
        /// </summary>
        protected ICommand currentCommand;

        public bool DidDoRevert { get; private set; }

        public void AddCommand(ICommand command)
        {
            executeQueue.Add(command);
        }

        public void Execute(bool autoMoveNext, Action callback)
        {
            if (executeQueue.Count == 0)
            {
                // An empty queue still calls back, which is how an autoMoveNext chain ends.
                callback.Dispatch();
                return;
            }

            this.autoMoveNext = autoMoveNext;
            this.callback = callback;
            DidDoRevert = false;
            currentCommand = executeQueue[0];
            executeQueue.RemoveAt(0);
            currentCommand.Execute(ExecuteCallback);
        }

        public void Revert(bool autoMoveNext, Action callback)
        {
            if (revertQueue.Count == 0)
            {
                callback.Dispatch();
                return;
            }

            this.autoMoveNext = autoMoveNext;
            this.callback = callback;
            DidDoRevert = true;
            currentCommand = revertQueue.Pop();
            currentCommand.Revert(RevertCallback);
        }

        public void ClearExecuteQueue()
        {
            executeQueue.Clear();
        }

        public void ClearRevertQueue()
        {
            // Executed commands can be reverted until this is called.
            revertQueue.Clear();
        }

        protected virtual void ExecuteCallback()
        {
            // For example, A, B and C executed with autoMoveNext leave C on top, so Revert(false)
            // undoes C and the next Execute redoes C.
            revertQueue.Push(currentCommand);
            if (autoMoveNext)
            {
                Execute(true, callback);
            }
            else
            {
                callback.Dispatch();
            }
        }

        protected virtual void RevertCallback()
        {
            executeQueue.Insert(0, currentCommand);
            if (autoMoveNext)
            {
                Revert(true, callback);
            }
            else
            {
                callback.Dispatch();
            }
        }
    }
}
