using System;
using Pelsara.Obbetro.Messages;
using Obbetro;
using Promises;

namespace Pelsara.Obbetro
{
    using Pelsara.Pangaea.Client;

    /// <summary>
    /// Events are listened to with On and OffObbetroEvent, and messages are sent with Emit.
    /// </summary>
    public interface IObbetroClient
    {
        IPromise Login(User user);
        
        void Logout();
        
        /// <summary>
        /// expireAt defaults to default(DateTime), which is DateTime.MinValue.
        /// </summary>
        void Emit(ISocketMessage message, DateTime expireAt = default(DateTime));

        /// <summary>
        /// This overload takes a callback for the socket event instead of an expiry.
        /// </summary>
        void Emit(ISocketMessage message, Action<SocketEvent> action);

        void OnObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback);

        /// <summary>
        /// Detaching requires the same delegate instance that was passed when attaching.
        /// </summary>
        void OffObbetroEvent(ObbetroEventType type, Action<ObbetroEvent> callback);

        void On(int type, Action<SocketEvent> callback);
        
        /// <summary>
        /// The generic On hands the callback a typed payload instead of the raw SocketEvent.
        /// </summary>
        void On<TOutput>(int type, Action<TOutput> callback);
    }
}
