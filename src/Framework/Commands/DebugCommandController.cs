/*
 * CommandController that writes a Unity console line naming currentCommand on each execute or
 * revert callback, then hands control to the base callback.
 */
using UnityEngine;

namespace Pelsara.Framework.Commands
{
    public class DebugCommandController : CommandController
    {
        protected override void ExecuteCallback()
        {
            // Logging runs before the base callback, so the message appears first.
            Debug.LogFormat("Executed {0}", currentCommand);
            base.ExecuteCallback();
        }

        protected override void RevertCallback()
        {
            Debug.LogFormat("Reverted {0}", currentCommand);
            base.RevertCallback();
        }
    }
}
