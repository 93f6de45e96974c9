/*
 * Represents a card returned to its owner's side, found by its id among the known client cards.
 * Owner reads the owner stored on that card.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardReturnedResult")]
    public class CardReturned : GameResult, ICardResult
    {
        private Card card;

        public Card Card
        {
            get { return card; }
        }

        public Player Owner
        {
            get { return card.Owner; }
        }

        public CardReturned(string cardId)
        {
            card = ClientModel<Card>.FromId(cardId);
        }
    }
}
