/*
 * Requests the quest list; only the message type is set.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendQuestGet : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.QUEST_GET;

		public MessageSendQuestGet()
		{
		}
	}
}
