/*
 * Holds a user's product state: consumed product IDs, an array of DailyOfferData, and limited
 * products keyed by string. Each DailyOfferData carries a cost with its resource, a card ID, a
 * DailyOfferType and a maxReached flag.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using Pelsara.Mirage.IAP;

    public class DailyOfferData
    {
        public int cost;
        public string resource;
        public string cardId;
        public DailyOfferType type;
        public bool maxReached;

        public DailyOfferData()
        {
        }
    }

    public class UserProductData
    {
        public string[] consumed;
        public DailyOfferData[] offers;
        public Dictionary<string, ProductConfigData> limited;

        public UserProductData()
        {
        }
    }
}
