/*
 * Requests the server time; only the message type identifies the request.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendServerTimeRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.SERVER_TIME;

		public MessageSendServerTimeRequest()
		{

		}
	}
}
