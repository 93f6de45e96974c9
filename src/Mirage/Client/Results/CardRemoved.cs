/*
 * Game result for a removed card, bound by its attribute to the serialized name CardRemovedResult.
 */
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardRemovedResult")]
    public class CardRemoved : GameResult, ICardResult
    {
        private Card card;
        
        public CardRemoved(string cardId)
        {
            // The card is looked up by id among existing client cards, and Owner is read from that
            // card.
            card = ClientModel<Card>.FromId(cardId);
        }
        
        public Card Card
        {
            get { return card; }
        }
        
        public Player Owner
        {
            get { return card.Owner; }
        }
    }
}
