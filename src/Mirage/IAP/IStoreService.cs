/*
 * In-app store contract: set up from server startup data, readiness exposed as a flag and a
 * promise, product purchases, and pending promotional purchases.
 */
using Pelsara.Mirage.Multiplayer;
using Promises;
namespace Pelsara.Mirage.IAP
{
    public interface IStoreService
    {
        bool IsReady { get; }
        IPromise WhenReady { get; }
        IPromise Initialize(ServerStartupData startupData);
        IPromise Purchase(StoreProduct product);
        bool HasPendingPromotionalPurchase { get; }
        bool TriggerPromotionalPurchaseOnNotification { set; }
        void TriggerPromotionalPurchases();
    }
}
