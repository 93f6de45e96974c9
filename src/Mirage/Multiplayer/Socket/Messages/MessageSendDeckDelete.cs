/*
 * Outgoing DECK_DELETE socket message. Its JSON payload carries only the given deckId.
 */
using Pelsara.Obbetro.Messages;

using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendDeckDelete : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.DECK_DELETE; } }

		public MessageSendDeckDelete (string deckId)
		{
			this.data = new JSONObject ();
			data.AddField ("deckId", deckId);
		}
	}
}
