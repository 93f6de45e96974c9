/*
 * Represents a discarded card that is found among the known client cards by its id. Both Owner and
 * Player read the owner stored on that card, so they are only as valid as the lookup result.
 */
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardDiscardedResult")]
    public class CardDiscarded : GameResult, ICardResult, IPlayerResult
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

        public Player Player
        {
            get { return card.Owner; }
        }

        public CardDiscarded(string playerId, string cardId)
        {
            card = ClientModel<Card>.FromId(cardId);
        }
    }
}
