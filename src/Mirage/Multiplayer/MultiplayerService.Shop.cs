using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// The requests that carry a deck or a product.
    /// </summary>
    public partial class MultiplayerService
    {
        private ServiceReference<ILocalizationService> localization;

        public void SendDeckCreate(DeckTemplate deck)
        {
            Send(new MessageSendDeckCreate(deck), SocketReceiveMessageType.DECK_CREATED);
        }

        public void SendDeckUpdate(DeckTemplate deck)
        {
            Send(new MessageSendDeckUpdate(deck), SocketReceiveMessageType.ACKNOWLEDGE);
        }

        public void SendBuyProduct(ShopProduct product)
        {
            SendBuyShopItem(product.ProductId);
        }

        public void SendStorePurchase(ReceiptData receipt)
        {
            Send(new MessageSendStorePurchase(receipt), SocketReceiveMessageType.STORE_PURCHASE);
        }

        /// <summary>
        /// Steam prices are in US dollars, as the Steam store service asks for them.
        /// </summary>
        public void SendSteamPurchaseRequest(StoreProduct product)
        {
            Send(new MessageSendSteamPurchaseRequest(product.ProductId, product.Title, localization.Reference.GetLanguage(), "USD"), SocketReceiveMessageType.STORE_STEAM_REQUEST);
        }
    }
}
