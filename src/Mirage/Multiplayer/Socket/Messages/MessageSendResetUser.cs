/*
 * Outgoing RESET_USER socket message. The payload is an empty JSON object, so only the type id is
 * sent.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendResetUser : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.RESET_USER; } }

		public MessageSendResetUser ()
		{
			var data = new JSONObject ();
			this.data = data;
		}
	}
}
