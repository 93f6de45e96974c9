/*
 * Fans each socket message kind out to any number of typed callbacks while registering at most one
 * handler per kind with the socket client. Subscribe keeps a list of wrapped callbacks per kind.
 * The first subscription for a kind registers a client handler that walks that list, and later
 * subscriptions only append to it. All stored state is dropped when the resolved client reference
 * changes.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public static class MessageTypeListenerRegistry
    {
        private static ServiceReference<IObbetroClient> socketClient;
        private static Dictionary<SocketReceiveMessageType, List<Action<object>>> subscriptions =
            new Dictionary<SocketReceiveMessageType, List<Action<object>>>();
        /// <summary>
        /// Client the stored lists were registered on, compared by reference to detect a replaced
        /// client.
        /// </summary>
        private static IObbetroClient subscribedClient;

        public static void Subscribe<TMessage>(SocketReceiveMessageType messageType, Action<TMessage> callback)
        {
            // A new socket client (the program started again in the same process) has none of
            // the kinds registered.
            if (subscribedClient != socketClient.Reference)
            {
                // Forgetting every kind makes the next lines register fresh handlers on the new
                // client.
                subscriptions.Clear();
                subscribedClient = socketClient.Reference;
            }

            List<Action<object>> subscriptionsForMessage;
            if (subscriptions.TryGetValue(messageType, out subscriptionsForMessage) == false)
            {
                subscriptionsForMessage = new List<Action<object>>();
                // The handler captures the list object itself, so callbacks added later for this
                // kind are reached without registering again; they run in the order they were
                // added.
                socketClient.Reference.On<TMessage>((int) messageType, (message) =>
                {
                    for (int i=0; i<subscriptionsForMessage.Count; i++)
                    {
                        subscriptionsForMessage[i](message);
                    }
                });
                subscriptions[messageType] = subscriptionsForMessage;
            }

            // Each callback is wrapped to cast the object payload; a failed cast logs an error and
            // skips only this callback, while the others in the list still run.
            subscriptionsForMessage.Add((message) =>
            {
                TMessage cast;
                try
                {
                    cast = (TMessage) message;
                } 
                catch(Exception)
                {
                    UnityEngine.Debug.LogErrorFormat("Could not cast message {0} to type {1} as requested by the Listener!", message.GetType(), typeof(TMessage));
                    return;
                }

                callback(cast);
            });
        }
    }
}
