/*
 * Describes shop products. ProductConfigData holds one product's transaction type, Unity
 * Purchasing ProductType, category, sort order, rewards, cost with its resource, deck flag,
 * availability type, ttl and an itunes string; ShopConfigData is a dictionary of these keyed by
 * string.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.IAP;
    using UnityEngine.Purchasing;
    using System.Collections.Generic;

    public class ProductConfigData
    {
        public TransactionType type;
        public ProductType consumption;
        public ShopCategory category;
        public int order;
        public RewardConfigData rewards;
        public int cost;
        public string resource;
        public bool isDeck;
        public AvailabilityType at;
        public ulong ttl;
        public string itunes;

        public ProductConfigData()
        {
        }
    }

    public class ShopConfigData : Dictionary<string, ProductConfigData>
    {
        public ShopConfigData()
        {
        }
    }
}
