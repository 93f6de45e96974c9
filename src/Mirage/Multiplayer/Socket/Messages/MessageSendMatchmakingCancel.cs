/*
 * Cancels matchmaking; the constructor sets no data, so the body is whatever BaseSocketMessage
 * leaves.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendMatchmakingCancel : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCHMAKING_CANCEL;

		public MessageSendMatchmakingCancel()
		{

		}
	}
}
