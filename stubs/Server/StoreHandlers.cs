using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// 109 {store, currencyCode} → 309: the price and link of each shop product that the
        /// store sells in that currency ("prices": {store: {currency: {price, link}}} in the shop
        /// configuration).
        /// </summary>
        [Handles(109)]
        private void StorePrices(Connection connection, JsonNode data)
        {
            var prices = new JsonObject();
            foreach (var product in Data("config.json")["shop"].AsObject())
            {
                var price = product.Value["prices"]?[(string)data["store"]]?[(string)data["currencyCode"]];
                if (price != null)
                    prices[product.Key] = price.DeepClone();
            }
            connection.Emit(309, prices);
        }
    }
}
