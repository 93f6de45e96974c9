/*
 * Requests a quest refresh with no body fields of its own.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendQuestRefresh : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.QUEST_REFRESH;

		public MessageSendQuestRefresh()
		{
		}
	}
}
