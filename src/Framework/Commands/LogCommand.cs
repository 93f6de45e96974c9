/*
 * Command that only writes its message to the Unity console, prefixed EXECUTE or REVERT, and then
 * completes synchronously.
 */
using System;
using UnityEngine;

namespace Pelsara.Framework.Commands
{
    public class LogCommand : ICommand
    {
        private string message;

        public LogCommand(string message)
        {
            this.message = message;
        }

        public void Execute(Action callback)
        {
            Debug.LogFormat("EXECUTE: {0}", message);
            // The callback is invoked directly with no null check, so a null callback throws here.
            callback.Invoke();
        }

        public void Revert(Action callback)
        {
            Debug.LogFormat("REVERT: {0}", message);
            callback.Invoke();
        }
    }
}
