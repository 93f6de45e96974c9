/*
 * Daily offer for a single card: it reports the Card offer type and, on initialization, takes its
 * title from the card template found through the card config manager.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.IAP
{
    public class CardOffer : DailyOffer
    {
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private string cardId;

        public override DailyOfferType OfferType
        {
            get { return DailyOfferType.Card; }
        }

        public CardOffer(int offerIndex, string cardId, int cost, string resource, bool maxReached) : base(offerIndex, cardId, cost, resource, maxReached)
        {
            this.cardId = cardId;
        }

        protected override void OnInitialize()
        {
            // The template is looked up by ProductId with a second argument of 1, and its card
            // name becomes the title.
            CardTemplate template = cardConfigManager.Reference.GetCardTemplate(ProductId, 1);
            Title = template.CardName;
        }
    }
}
