/*
 * Passes on only the new deck's id from a deck-created server message, and always accepts the
 * message.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer {
    public class DeckCreateListener : ServerMessageListener<MessageReceiveDeckCreate, string> {

        protected override SocketReceiveMessageType socketMessageType { get { return SocketReceiveMessageType.DECK_CREATED; } }

        protected override bool ParseMessage(MessageReceiveDeckCreate message, out string obj) {
            obj = message.deckId;
            return true;          
        }

    }
}
