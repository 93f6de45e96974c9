/*
 * Maps a MATCH_EMOTE message to an EmoteVisualsDataItem by looking up the message's emote name in
 * that enumeration.
 */
using Pelsara.Framework.Enums;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class ReceiveEmoteListener : ServerMessageListener<EmoteData, EmoteVisualsDataItem>
    {
        protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.MATCH_EMOTE;

        protected override bool ParseMessage(EmoteData message, out EmoteVisualsDataItem emote)
        {
            emote = Enum<EmoteVisualsDataItem>.GetEnumItemByName(message.emote);
            // When the name matches no item, the lookup gives null. The method then returns false
            // with emote left null.
            if (emote == null)
            {
                return false;
            }

            return true;
        }
    }
}
