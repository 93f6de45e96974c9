/*
 * Holds the single deckId string carried by an incoming deck-creation message.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveDeckCreate
	{
		public string deckId;
	}
}
