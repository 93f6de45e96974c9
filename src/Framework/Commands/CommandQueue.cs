/*
 * Lets a queue of commands act as one command, passing each callback straight to the base queue's
 * next-command and last-command steps.
 */
using System;

namespace Pelsara.Framework.Commands
{
    public class CommandQueue : CommandQueueBase, ICommand
    {
        public void Execute(Action callback)
        {
            ExecuteNextCommand(callback);
        }

        public void Revert(Action callback)
        {
            RevertLastCommand(callback);
        }
    }
}
