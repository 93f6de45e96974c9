/*
 * Outgoing GET_CARDS socket message. The payload is an empty JSON object, so only the message type
 * id is sent.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendGetCards : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.GET_CARDS; } }

		public MessageSendGetCards ()
		{
			var data = new JSONObject ();
			this.data = data;
		}
	}
}
