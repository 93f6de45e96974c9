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

        protected abstract SocketReceiveMessageType socketMessageType { get; }

        public void AddCallback(Action callback)
        {
            genericCallbacks.Add(callback);
        }

        public void RemoveCallback(Action callback)
        {
            // Removes only the first matching entry; a callback added twice stays registered once.
            genericCallbacks.Remove(callback);
        }

        public virtual void Initialize()
        {
        }

        protected void Invoke()
        {
            // Iterates a copy, so callbacks may add or remove themselves while being invoked
            // without breaking the loop.
            genericCallbacks.ToList().ForEach(callback => callback.Invoke());
        }
    }
}
