/*
 * Requests card conversion with an empty JSON body, so the message type alone carries the request.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendConvertCards : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.CONVERT_CARDS;

		public MessageSendConvertCards()
		{
			var data = new JSONObject();
			this.data = data;
		}
	}
}
