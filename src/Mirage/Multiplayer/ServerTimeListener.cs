/*
 * Converts the SERVER_TIME message's string timestamp into a DateTime.
 */
using System;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ServerTimeListener : ServerMessageListener<MessageReceiveServerTime, DateTime>
    {
        protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.SERVER_TIME;

        protected override bool ParseMessage(MessageReceiveServerTime message, out DateTime timeStamp)
        {
            // ulong.Parse throws on non-digit, negative or out-of-range text, so a malformed time
            // never reaches the return true.
            timeStamp = ulong.Parse(message.time).FromUnixTimestamp();
            return true;
        }
    }
}
