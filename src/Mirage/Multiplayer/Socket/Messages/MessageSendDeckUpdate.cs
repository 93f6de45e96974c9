/*
 * Builds a DECK_UPDATE socket message with the same fields as deck creation plus deckId, which
 * identifies the deck the payload applies to.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Configs.Decks;

using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendDeckUpdate : BaseSocketMessage
	{
		public override int MessageTypeID { get { return (int)SocketSendMessageType.DECK_UPDATE; } }

		public MessageSendDeckUpdate (DeckTemplate deck)
		{
			this.data = new JSONObject ();

			data.AddField ("deckId", deck.DeckId);
			data.AddField ("name", deck.Name);
			data.AddField ("kingdom", (int) deck.Kingdom);
			data.AddList ("cards", deck.CardIds);
		}
	}
}
