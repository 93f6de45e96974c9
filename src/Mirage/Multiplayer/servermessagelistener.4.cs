using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Reads each message of its kind as TMessage and parses it into three values; a message that
    /// does not parse reaches no callback.
    /// </summary>
    public abstract class ServerMessageListener<TMessage, T1, T2, T3> : ServerMessageListener
    {
        private List<Action<T1, T2, T3>> callbacks = new List<Action<T1, T2, T3>>();

        public void AddCallback(Action<T1, T2, T3> callback)
        {
            callbacks.Add(callback);
        }

        public void RemoveCallback(Action<T1, T2, T3> callback)
        {
            callbacks.Remove(callback);
        }

        protected abstract bool ParseMessage(TMessage message, out T1 obj1, out T2 obj2, out T3 obj3);

        public override void Initialize()
        {
            MessageTypeListenerRegistry.Subscribe<TMessage>(socketMessageType, OnMessage);
        }

        private void OnMessage(TMessage message)
        {
            T1 obj1;
            T2 obj2;
            T3 obj3;
            if (!ParseMessage(message, out obj1, out obj2, out obj3))
            {
                return;
            }

            callbacks.ToList().ForEach(callback => callback(obj1, obj2, obj3));
            Invoke();
        }
    }
}
