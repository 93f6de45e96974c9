/*
 * Shop contract set up from server startup data: product lookup and listing, new-offer flags with
 * matching mark-as-seen calls, buying by package id, and product removal.
 */
using System.Collections.Generic;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Shop
{
    public interface IShopService
    {
        void Initialize(ServerStartupData startupData);

        IProduct GetProduct(string productId);
        List<IProduct> GetAllProducts();
        bool HasNewOffers();
        bool HasNewTimedProductsAvailable();
        bool HasNewCardOffersAvailable();
        void UpdateTimedProductsSeen();
        void UpdateCardOffersSeen();
        void BuyShopItem(string packageId);
        void RemoveProduct(IProduct product);
    }
}
