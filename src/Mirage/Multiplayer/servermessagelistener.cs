/*
 * Base for listeners of one server message kind: subclasses name the kind and call Invoke when it
 * arrives, and users attach plain callbacks or error callbacks taking a code and text. Both
 * dispatch methods iterate a copy, so a callback may add or remove callbacks during dispatch
 * without disturbing the current loop.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    public abstract class ServerMessageListener
    {
        protected List<Action> genericCallbacks = new List<Action>();
        private List<Action<int, string>> errorCallbacks = new List<Action<int, string>>();

        /// <summary>
        /// Supplied by each subclass and exposed unchanged through MessageType.
        /// </summary>
        protected abstract SocketReceiveMessageType socketMessageType { get; }

        public SocketReceiveMessageType MessageType
        {
            get { return socketMessageType; }
        }

        public void AddCallback(Action callback)
        {
            genericCallbacks.Add(callback);
        }

        public void RemoveCallback(Action callback)
        {
            // Removes only the first matching entry, so a callback added twice still runs once
            // afterwards.
            genericCallbacks.Remove(callback);
        }

        public void AddErrorCallback(Action<int, string> callback)
        {
            errorCallbacks.Add(callback);
        }

        public void RemoveErrorCallback(Action<int, string> callback)
        {
            errorCallbacks.Remove(callback);
        }

        /// <summary>
        /// The server refused the request this message answers: code and message of its error.
        /// </summary>
        public void InvokeError(int code, string message)
        {
            // Callbacks run in the order added; an exception from one stops the remaining ones.
            errorCallbacks.ToList().ForEach(callback => callback.Invoke(code, message));
        }

        /// <summary>
        /// Empty by default; subclasses override it for their own setup.
        /// </summary>
        public virtual void Initialize()
        {
        }

        protected void Invoke()
        {
            genericCallbacks.ToList().ForEach(callback => callback.Invoke());
        }
    }
}
