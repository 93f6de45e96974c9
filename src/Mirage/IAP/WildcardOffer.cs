/*
 * A daily offer of type Wildcard. Construction passes straight to DailyOffer, and OnInitialize
 * sets the title from the localization key "resourcereward-wildcard".
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.IAP {
	public class WildcardOffer : DailyOffer {
		public override DailyOfferType OfferType => DailyOfferType.Wildcard;

		public WildcardOffer(int offerIndex, string productId, int cost, string resource, bool maxReached)
			: base(offerIndex, productId, cost, resource, maxReached) {
        }

		protected override void OnInitialize() {
			Title = new Framework.Localization.UI.LocalizationKey("resourcereward-wildcard").Localize();
		}
	}
}
