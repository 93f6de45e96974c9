/*
 * Requests player game info; nothing is set here beyond the message type.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendPlayerGameInfoRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.PLAYER_GAME_INFO;

		public MessageSendPlayerGameInfoRequest()
		{

		}
	}
}
