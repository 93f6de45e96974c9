/*
 * Outgoing GET_TROPHIES socket message. Its JSON payload holds a single integer amount field set
 * from the argument.
 */
#pragma warning disable 649

using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendGetTrophies : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.GET_TROPHIES; } }

		public MessageSendGetTrophies (int amount)
		{
			var data = new JSONObject ();
			data.AddField ("amount", amount);
			this.data = data;
		}
	}
}
