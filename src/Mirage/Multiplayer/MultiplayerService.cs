/*
 * Emits client requests through the socket client and keeps a lazily built registry of reply
 * listeners, one per listener type. Each Send names the reply type it expects. When the server's
 * ack carries a non-zero code, the error goes to every listener in the registry whose MessageType
 * matches. The ListenOnce overloads attach a matched pair of value and error callbacks to a
 * listener, and each pair removes itself once either callback fires. HandleGameplayAction instead
 * settles a promise directly from the ack, with an optional local-time deadline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Pelsara.Obbetro.Messages;
using Promises;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Sends the game's requests over the socket and holds one listener of each kind for the
    /// replies. When the server refuses a request, the error callbacks of the listeners of its
    /// reply get the error code and message. The requests that need the models of other areas
    /// are in the other parts of the class.
    /// </summary>
    public partial class MultiplayerService
    {
        /// <summary>
        /// Every request and gameplay action is emitted through this client, together with a
        /// callback that receives the server's ack.
        /// </summary>
        private ServiceReference<IObbetroClient> socketClient;

        /// <summary>
        /// Send searches this registry for listeners to hand refusals to. A refusal only reaches
        /// listeners that GetListener has already created.
        /// </summary>
        private Dictionary<Type, ServerMessageListener> listeners = new Dictionary<Type, ServerMessageListener>();
        /// <summary>
        /// Stays empty until Initialize stores the hash from the startup data; RequestStartupData
        /// sends whatever value it holds.
        /// </summary>
        private string configHash = "";

        /// <summary>
        /// Set only by Initialize, so it is null before the first startup data arrives.
        /// </summary>
        public string ServerVersion { get; private set; }

        /// <summary>
        /// The listener of this kind, made and subscribed to the socket on first use.
        /// </summary>
        public T GetListener<T>() where T : ServerMessageListener, new()
        {
            ServerMessageListener listener;
            // The dictionary is keyed by typeof(T) and every value stored under that key is made
            // as new T(), so the cast on the return line cannot fail.
            if (!listeners.TryGetValue(typeof(T), out listener))
            {
                listener = new T();
                // The listener is stored before Initialize runs, so later calls for the same T
                // return this instance and do not create another.
                listeners[typeof(T)] = listener;
                listener.Initialize();
            }
            return (T)listener;
        }

        public IPromise<TOut> ListenOnce<TListener, TOut>() where TListener : ServerMessageListener, IServerMessageListener<TOut>, new()
        {
            Action cancel;
            // The cancel action is discarded here, so the callbacks stay attached until a value or
            // a refusal arrives.
            return ListenOnce<TListener, TOut>(out cancel);
        }

        /// <summary>
        /// Resolves with the next value of the listener; a refused request rejects it with a
        /// NetworkErrorException. After cancel it stays pending.
        /// </summary>
        public IPromise<TOut> ListenOnce<TListener, TOut>(out Action cancel) where TListener : ServerMessageListener, IServerMessageListener<TOut>, new()
        {
            var promise = new Promise<TOut>();
            // A refusal's code and message travel inside the NetworkErrorException.
            ListenOnce<TListener, TOut>(promise.Resolve, (code, message) => promise.Reject(new NetworkErrorException(code, message)), out cancel);
            return promise;
        }

        public void ListenOnce<TListener, TOut>(Action<TOut> onReceived, Action<int, string> onError) where TListener : ServerMessageListener, IServerMessageListener<TOut>, new()
        {
            Action cancel;
            ListenOnce<TListener, TOut>(onReceived, onError, out cancel);
        }

        /// <summary>
        /// Calls onReceived with the next value or onError with the next refusal, whichever comes
        /// first, and then neither again; cancel stops both.
        /// </summary>
        public void ListenOnce<TListener, TOut>(Action<TOut> onReceived, Action<int, string> onError, out Action cancel) where TListener : ServerMessageListener, IServerMessageListener<TOut>, new()
        {
            TListener listener = GetListener<TListener>();
            // Both delegates start as null so that stop, and each of them, can refer to the other
            // before they are assigned.
            Action<TOut> received = null;
            Action<int, string> refused = null;
            Action stop = () =>
            {
                listener.RemoveCallback(received);
                listener.RemoveErrorCallback(refused);
            };
            received = value =>
            {
                // Unhooking happens before the caller's callback runs. If onReceived listens
                // again, its new pair is therefore not removed by this stop.
                stop();
                onReceived(value);
            };
            refused = (code, message) =>
            {
                stop();
                onError(code, message);
            };
            listener.AddCallback(received);
            listener.AddErrorCallback(refused);
            // The caller receives the same action that a delivered value or refusal runs.
            cancel = stop;
        }

        /// <summary>
        /// For listeners of several values: resolves on the next message, whatever it holds.
        /// </summary>
        public IPromise ListenOnce<TListener>() where TListener : ServerMessageListener, new()
        {
            // The pattern is the same as in the typed ListenOnce, but it uses the listener's
            // parameterless callback and offers no cancel.
            TListener listener = GetListener<TListener>();
            var promise = new Promise();
            Action received = null;
            Action<int, string> refused = null;
            received = () =>
            {
                listener.RemoveCallback(received);
                listener.RemoveErrorCallback(refused);
                promise.Resolve();
            };
            refused = (code, message) =>
            {
                listener.RemoveCallback(received);
                listener.RemoveErrorCallback(refused);
                promise.Reject(new NetworkErrorException(code, message));
            };
            listener.AddCallback(received);
            listener.AddErrorCallback(refused);
            return promise;
        }

        /// <summary>
        /// Resolves when the server has handled the action, rejects with its error, or with
        /// MIRAGE_GAMEPLAY_PACKET_EXPIRED when expireAt (local time; default for none) passes first.
        /// </summary>
        public IPromise HandleGameplayAction(SendMatchMessage message, DateTime expireAt)
        {
            var promise = new Promise();
            socketClient.Reference.Emit(message, ack =>
            {
                // An ack that arrives after the deadline has already rejected the promise is
                // ignored.
                if (promise.CurState != PromiseState.Pending)
                {
                    return;
                }

                // The ack's "code" field is read as a number and cast to int; 0 means the server
                // handled the action.
                int code = (int)ack.data["code"].n;
                if (code == 0)
                {
                    promise.Resolve();
                }
                else
                {
                    promise.Reject(new NetworkErrorException(code, ErrorMessage(ack)));
                }
            });
            // default(DateTime) is the value meaning no deadline, and then only the ack can settle
            // the promise.
            if (expireAt != default(DateTime))
            {
                // The wait is the time left until expireAt, floored at 0: a deadline 2.5 s ahead
                // waits 2.5 s, and one already past fires at once. RejectIfPending leaves the
                // promise as it is when the ack has already settled it.
                Routine.WaitForSeconds((float)Math.Max(0, (expireAt - DateTime.Now).TotalSeconds), true, () =>
                    promise.RejectIfPending(new NetworkErrorException((int)NetworkErrorType.MIRAGE_GAMEPLAY_PACKET_EXPIRED, "The action expired before the server handled it")));
            }
            return promise;
        }

        public void SendCheatMessage(BaseSocketMessage message)
        {
            // Refusals of cheat messages reach ACKNOWLEDGE listeners.
            Send(message, SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void RequestStartupData()
        {
            // Sends the hash stored by Initialize, or the empty initial value if Initialize has
            // not run yet.
            Send(new MessageSendStartupDataRequest(configHash), SocketReceiveMessageType.STARTUP_DATA);
        }

        public void SendPlayerGameInfoRequest()
        {
            Send(new MessageSendPlayerGameInfoRequest(), SocketReceiveMessageType.PLAYER_GAME_INFO);
        }

        public void SendCancelMatchmaking()
        {
            Send(new MessageSendMatchmakingCancel(), SocketReceiveMessageType.MATCHMAKING_CANCEL);
        }

        public void SendResume(string matchId)
        {
            Send(new MessageSendMatchResume(matchId), SocketReceiveMessageType.MATCH_RESUME);
        }

        public void SendForfeit(string matchId)
        {
            // A refused forfeit is reported to MATCH_RESULT listeners.
            Send(new MessageSendMatchForfeit(matchId), SocketReceiveMessageType.MATCH_RESULT);
        }

        public void SendEmote(string matchId, string emoteId)
        {
            Send(new MessageSendEmote(matchId, emoteId), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendDeckDelete(string deckId)
        {
            Send(new MessageSendDeckDelete(deckId), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendFuseCard(string templateId)
        {
            Send(new MessageSendFuseCard(templateId), SocketReceiveMessageType.CARD_FUSED);
        }

        public void SendConvertCards()
        {
            Send(new MessageSendConvertCards(), SocketReceiveMessageType.CARDS_CONVERTED);
        }

        public void SendUserProductsRequest()
        {
            Send(new MessageSendUserProductsRequest(), SocketReceiveMessageType.SHOP_USER_PRODUCTS);
        }

        public void SendProductsRequest(string platform, string currency)
        {
            Send(new MessageSendProductsRequest(platform, currency), SocketReceiveMessageType.SHOP_PRODUCTS);
        }

        public void SendBuyShopItem(string packageId)
        {
            // SendBuyProduct in the Shop part also ends here, using the product's ProductId.
            Send(new MessageSendShopBuy(packageId), SocketReceiveMessageType.SHOP_BUY);
        }

        /// <summary>
        /// The offer is identified only by its index.
        /// </summary>
        public void SendBuyCardOffer(int offerIndex)
        {
            Send(new MessageSendShopBuyCard(offerIndex), SocketReceiveMessageType.SHOP_BUY_CARD);
        }

        public void SendAdWatched(string adId)
        {
            Send(new MessageSendAdWatched(adId), SocketReceiveMessageType.AD_REWARD);
        }

        public void SendGetReward(string rewardId)
        {
            Send(new MessageSendGetReward(rewardId), SocketReceiveMessageType.RECEIVE_REWARD);
        }

        public void SendQuestComplete(int questIndex)
        {
            Send(new MessageSendQuestComplete(questIndex), SocketReceiveMessageType.QUEST_COMPLETE);
        }

        public void SendQuestCancel(int questIndex)
        {
            Send(new MessageSendQuestCancel(questIndex), SocketReceiveMessageType.QUEST_CANCEL);
        }

        public void SendQuestRefresh()
        {
            Send(new MessageSendQuestRefresh(), SocketReceiveMessageType.QUEST_REFRESH);
        }

        public void SendReceiveFriendUpdates(bool enabled)
        {
            Send(new MessageSendFriendUpdates(enabled), SocketReceiveMessageType.FRIEND_UPDATES);
        }

        public void SendFriendFind(string uid)
        {
            Send(new MessageSendFriendFind(uid), SocketReceiveMessageType.FRIEND_FOUND);
        }

        public void SendFriendRequest(string uid)
        {
            Send(new MessageSendFriendRequest(uid), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendFriendRequestCancel(string uid)
        {
            Send(new MessageSendFriendRequestCancel(uid), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendFriendRequestResponse(string uid, bool accept)
        {
            Send(new MessageSendFriendRequestResponse(uid, accept), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendFriendUnfriend(string uid)
        {
            Send(new MessageSendFriendUnfriend(uid), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void CancelChallenge(string token)
        {
            Send(new MessageSendChallengeCancel(token), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        /// <summary>
        /// A refusal goes to the listeners of the reply; ACKNOWLEDGE stands for a request that
        /// has no reply of its own.
        /// </summary>
        private void Send(BaseSocketMessage message, SocketReceiveMessageType reply)
        {
            // A successful ack does nothing here, because the reply itself arrives through the
            // listener's own socket subscription.
            socketClient.Reference.Emit(message, ack =>
            {
                int code = (int)ack.data["code"].n;
                if (code == 0)
                {
                    return;
                }

                // The matching listeners are copied with ToList before the loop. An error callback
                // that calls GetListener for a new type would otherwise add to the dictionary
                // while it is being enumerated, and the enumeration would throw. If no listener of
                // the reply type exists, the refusal is dropped.
                foreach (ServerMessageListener listener in listeners.Values.Where(l => l.MessageType == reply).ToList())
                {
                    listener.InvokeError(code, ErrorMessage(ack));
                }
            });
        }

        private static string ErrorMessage(SocketEvent ack)
        {
            // An ack without a "message" field gives an empty message.
            return ack.data.HasField("message") ? ack.data["message"].str : "";
        }
    }
}
