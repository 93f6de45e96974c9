/*
 * Game result for a created card, bound by its attribute to the serialized name CardCreatedResult;
 * Card returns the card field and Owner reads through it.
 */
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CardCreatedResult")]
    public class CardCreated : GameResult, ICardResult
    {
        private Card card;
        
        public CardCreated(string playerId, string templateId, string cardId, int level)
        {
            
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
