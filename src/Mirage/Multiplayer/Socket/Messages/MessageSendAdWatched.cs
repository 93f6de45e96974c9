/*
 * Outgoing socket message with type REWARD_AD. Its JSON payload holds a single "ad" field set to
 * the given ad id.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
    public class MessageSendAdWatched : BaseSocketMessage
    {
        public override int MessageTypeID { get { return (int)SocketSendMessageType.REWARD_AD; } }

        public MessageSendAdWatched(string adId)
        {
            var message = new JSONObject ();
            message.AddField ("ad", adId);
            this.data = message;
        }
    }
}
