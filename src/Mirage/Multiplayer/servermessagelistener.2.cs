using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// A listener that hands its callbacks one value.
    /// </summary>
    public interface IServerMessageListener<T1>
    {
        void AddCallback(Action<T1> callback);
        void RemoveCallback(Action<T1> callback);
    }

    /// <summary>
    /// Reads each message of its kind as TMessage and parses it into one value. A message that does
    /// not parse reaches no callback. The default callback gets the value only when no other
    /// callback is registered.
    /// </summary>
    public abstract class ServerMessageListener<TMessage, T1> : ServerMessageListener, IServerMessageListener<T1>
    {
        private List<Action<T1>> callbacks = new List<Action<T1>>();
        private Action<T1> defaultCallback;

        public void AddCallback(Action<T1> callback)
        {
            callbacks.Add(callback);
        }

        public void RemoveCallback(Action<T1> callback)
        {
            callbacks.Remove(callback);
        }

        public void SetDefaultCallback(Action<T1> callback)
        {
            defaultCallback = callback;
        }

        protected abstract bool ParseMessage(TMessage message, out T1 obj);

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(socketMessageType, OnMessage);
        }

        private void OnMessage(TMessage message)
        {
            T1 obj;
            if (!ParseMessage(message, out obj))
            {
                return;
            }

            if (callbacks.Count == 0 && genericCallbacks.Count == 0 && defaultCallback != null)
            {
                defaultCallback(obj);
            }
            callbacks.ToList().ForEach(callback => callback(obj));
            Invoke();
        }
    }
}
