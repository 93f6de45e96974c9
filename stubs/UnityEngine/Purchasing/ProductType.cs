// Stands in for Unity IAP's product and purchase-failure kinds (the billing stand-in's first types).
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        PaymentDeclined,
        Unknown
    }
}
