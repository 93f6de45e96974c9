using System;
using UnityEngine;

namespace Pelsara.Obbetro
{
    /// <summary>
    /// Connection news for listeners that do not hold the socket client: server errors as
    /// (code, message), and (true) when the socket connects or (false) when it gave up reconnecting.
    /// </summary>
    public static class ObbetroClientEventManager
    {
        public static event Action<int, string> ErrorEvent;
        public static event Action<bool, string> ConnectedEvent;

        /// <summary>
        /// Each run of the player starts with no listeners, as a fresh Unity player does.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetOnLoad()
        {
            ErrorEvent = null;
            ConnectedEvent = null;
        }

        public static void RaiseError(int code, string message)
        {
            if (ErrorEvent != null)
            {
                ErrorEvent(code, message);
            }
        }

        public static void RaiseConnected(bool success, string message)
        {
            if (ConnectedEvent != null)
            {
                ConnectedEvent(success, message);
            }
        }
    }
}
