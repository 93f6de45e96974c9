/*
 * Represents a recycled card that is found by its id among the known client cards. Owner is read
 * from that card, so it depends on the lookup yielding a card.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardRecycledResult")]
    public class CardRecycled : GameResult, ICardResult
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

        public CardRecycled(string cardId)
        {
            card = ClientModel<Card>.FromId(cardId);
        }
    }
}
