/*
 * Builds a DECK_CREATE socket message from a deck template. The JSON payload holds the name, the
 * kingdom as an integer, and the card id list under "cards".
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Configs.Decks;

using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendDeckCreate : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.DECK_CREATE; } }

		public MessageSendDeckCreate (DeckTemplate deck)
		{
			this.data = new JSONObject ();

			data.AddField ("name", deck.Name);
			data.AddField ("kingdom", (int) deck.Kingdom);
			data.AddList ("cards", deck.CardIds);
		}
	}
}
