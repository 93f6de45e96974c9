// Game server stand-in: the shop's offers, purchases with coins or gems, store receipts, the ad bonus and the free reward.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// The account's shop state: timed offers bought, daily offers, store transactions granted,
    /// when the free reward was last claimed and whether a watched ad may still add its bonus.
    /// </summary>
    public partial class Account
    {
        public List<string> Consumed = new List<string>();
        public JsonArray Offers;
        public HashSet<string> Receipts = new HashSet<string>();
        public DateTime? FreeRewardAt;
        public bool AdUpgrade;
    }

    /// <summary>
    /// The shop (config.json "shop": products by id, as the startup data sends them, plus the
    /// server's "prices" per store and currency and, for a timed offer, its "hours"): prices (109),
    /// user products and daily offers (108), buying with coins or gems (100), daily offers (101),
    /// store receipts (105), Steam purchase requests (103), the ad-watched bonus (220) and the
    /// free reward (1070).
    /// </summary>
    public partial class GameServer
    {
        private const int MIRAGE_NO_PRODUCT = 3201;
        private const int MIRAGE_ALREADY_PURCHASED = 3202;
        private const int MIRAGE_PURCHASE_LIMIT = 3204;
        private const int MIRAGE_STORE_RECEIPT_INVALID = 3220;
        private const int STEAM_UNKNOWN_PRODUCT = 4000;
        private const int FREE_REWARD_HOURS = 8;

        /// <summary>When the timed offers' hours start (default: the server's start).</summary>
        public DateTime? OffersFrom;

        /// <summary>Buying with coins or gems (100) gets no reply while set.</summary>
        public bool HoldPurchases;

        /// <summary>
        /// 109 {store, currencyCode} → 309: the price and link of each shop product that the
        /// store sells in that currency.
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

        /// <summary>
        /// 108 → 308 {consumed, offers, limited}: the timed offers bought, today's card and
        /// wildcard offers, and the timed offers with their expiry (ms), counted from the server's start.
        /// </summary>
        [Handles(108)]
        private void UserProducts(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var limited = new JsonObject();
            foreach (var product in Data("config.json")["shop"].AsObject())
            {
                if (product.Value["hours"] == null)
                    continue;
                var row = product.Value.DeepClone();
                row["ttl"] = Milliseconds((OffersFrom ?? startedAt).AddHours((double)product.Value["hours"]));
                limited[product.Key] = row;
            }
            connection.Emit(308, new JsonObject
            {
                ["consumed"] = new JsonArray(account.Consumed.Select(c => (JsonNode)c).ToArray()),
                ["offers"] = Offers(account).DeepClone(),
                ["limited"] = limited
            });
        }

        /// <summary>
        /// The daily offers: the first card of the collection for coins and fusion stones for
        /// coins; a bought offer is marked maxReached.
        /// </summary>
        private JsonArray Offers(Account account)
        {
            return account.Offers ??= new JsonArray(
                new JsonObject { ["type"] = 0, ["cardId"] = account.Collection.Keys.First(), ["cost"] = 100, ["resource"] = "soft", ["maxReached"] = false },
                new JsonObject { ["type"] = 1, ["cardId"] = "wildcard", ["cost"] = 150, ["resource"] = "soft", ["maxReached"] = false });
        }

        /// <summary>
        /// 100 {packageId} → 300: the product's cost is spent and its rewards granted; a timed
        /// offer is bought once.
        /// </summary>
        [Handles(100)]
        private void ShopBuy(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            if (HoldPurchases)
                return;
            string id = (string)request?["packageId"];
            var product = ShopProduct(id);
            if (product == null || (int)product["type"] != 0)
                throw new ServerError(400, MIRAGE_NO_PRODUCT, "No shop product " + id);
            if (account.Consumed.Contains(id))
                throw new ServerError(400, MIRAGE_ALREADY_PURCHASED, "Already bought " + id);
            string resource = (string)product["resource"];
            int cost = (int)product["cost"];
            if (Amount(account, resource) < cost)
                throw new ServerError(400, NOT_ENOUGH_RESOURCES, "Not enough " + resource + " to buy " + id);
            var spent = Spend(account, resource, cost);
            var rewards = GrantProduct(account, product["rewards"]);
            rewards["resources"][resource] = Merge(rewards["resources"][resource], spent);
            if (product["hours"] != null)
                account.Consumed.Add(id);
            connection.Emit(300, rewards);
        }

        /// <summary>
        /// 101 {offerIndex} → 301: a daily offer, each bought once: a copy of its card, or 25
        /// fusion stones for the wildcard offer.
        /// </summary>
        [Handles(101)]
        private void ShopBuyCard(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var offers = Offers(account);
            int index = request?["offerIndex"] == null ? -1 : (int)request["offerIndex"];
            if (index < 0 || index >= offers.Count)
                throw new ServerError(400, MIRAGE_NO_PRODUCT, "No offer " + index);
            var offer = offers[index];
            if ((bool)offer["maxReached"])
                throw new ServerError(400, MIRAGE_PURCHASE_LIMIT, "Offer " + index + " already bought today");
            string resource = (string)offer["resource"];
            if (Amount(account, resource) < (int)offer["cost"])
                throw new ServerError(400, NOT_ENOUGH_RESOURCES, "Not enough " + resource + " for offer " + index);
            var spent = Spend(account, resource, (int)offer["cost"]);
            var rewards = (int)offer["type"] == 0
                ? Grant(account, null, new JsonArray((string)offer["cardId"]))
                : Grant(account, new JsonObject { ["wildcard"] = 25 }, null);
            rewards["resources"][resource] = Merge(rewards["resources"][resource], spent);
            offer["maxReached"] = true;
            connection.Emit(301, rewards);
        }

        /// <summary>
        /// 105 {store, transactionId, payload, productId} → 305 {products, rewards}: a paid store
        /// receipt (a transaction the store gave, each once) grants the product; the fake store's
        /// receipt and any repeat are refused.
        /// </summary>
        [Handles(105)]
        private void StorePurchase(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            string id = (string)request?["productId"];
            string transaction = (string)request?["transactionId"];
            var product = ShopProduct(id);
            if (product == null || (int)product["type"] != 1)
                throw new ServerError(400, MIRAGE_NO_PRODUCT, "No store product " + id);
            if ((string)request["store"] == "fake" || string.IsNullOrEmpty(transaction) || transaction == "Empty" || !account.Receipts.Add(transaction))
                throw new ServerError(400, MIRAGE_STORE_RECEIPT_INVALID, "Receipt not paid: " + transaction);
            var links = product["prices"].AsObject().SelectMany(s => s.Value.AsObject().Select(c => (JsonNode)(string)c.Value["link"])).ToArray();
            connection.Emit(305, new JsonObject { ["products"] = new JsonArray(links), ["rewards"] = GrantProduct(account, product["rewards"]) });
        }

        /// <summary>
        /// 103 {productId, productName, language, currency} → 303 {}: a Steam purchase is started
        /// (the user's authorization in the Steam overlay never comes here); an unknown product
        /// is refused with 4000.
        /// </summary>
        [Handles(103)]
        private void SteamPurchaseRequest(Connection connection, JsonNode request)
        {
            Player(connection);
            string id = (string)request?["productId"];
            var product = ShopProduct(id);
            if (product?["prices"]?["steam"] == null)
                throw new ServerError(400, STEAM_UNKNOWN_PRODUCT, "Steam does not sell " + id);
            connection.Emit(303, new JsonObject());
        }

        private JsonNode ShopProduct(string id)
        {
            return id == null ? null : Data("config.json")["shop"][id];
        }

        /// <summary>
        /// 1070 {rewardId} → 2070: the free reward, 100 coins every 8 hours, which a watched ad
        /// may double once.
        /// </summary>
        [Handles(1070)]
        private void FreeReward(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            if (account.FreeRewardAt != null && DateTime.UtcNow < account.FreeRewardAt.Value.AddHours(FREE_REWARD_HOURS))
                throw new ServerError(400, MIRAGE_PURCHASE_LIMIT, "Free reward again at " + account.FreeRewardAt.Value.AddHours(FREE_REWARD_HOURS).ToString("u"));
            account.FreeRewardAt = DateTime.UtcNow;
            account.AdUpgrade = true;
            var rewards = Grant(account, new JsonObject { ["soft"] = 100 }, null);
            rewards["resources"]["soft"]["hasAdUpgrade"] = true;
            connection.Emit(2070, rewards);
        }

        /// <summary>
        /// 220 {ad} → 320: the bonus of a watched ad, once for each reward that offered it.
        /// </summary>
        [Handles(220)]
        private void AdWatched(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            if (!account.AdUpgrade)
                throw new ServerError(400, MIRAGE_PURCHASE_LIMIT, "No reward to upgrade with " + (string)request?["ad"]);
            account.AdUpgrade = false;
            connection.Emit(320, Grant(account, new JsonObject { ["soft"] = 100 }, null));
        }

        /// <summary>
        /// A product's rewards: resources, cards, and for each chest its number of cards drawn
        /// from the card list, described as the client reads a pack.
        /// </summary>
        private JsonObject GrantProduct(Account account, JsonNode rewards)
        {
            var chests = rewards["chests"]?.AsObject() ?? new JsonObject();
            var cardIds = Data("cards.json").AsArray().Select(c => (string)c["id"]).ToArray();
            var random = new Random();
            var contents = new JsonArray();
            var drawn = new JsonArray();
            foreach (var chest in chests)
            {
                var content = new JsonObject();
                for (int i = 0; i < (int)chest.Value["cardsAmount"]; i++)
                {
                    string card = cardIds[random.Next(cardIds.Length)];
                    content[card] = (content[card] == null ? 0 : (int)content[card]) + 1;
                    drawn.Add(card);
                }
                contents.Add(content);
            }
            var granted = Grant(account, rewards["resources"]?.DeepClone().AsObject(), rewards["cards"]?.DeepClone().AsArray());
            foreach (var card in drawn)
                Grant(account, null, new JsonArray((string)card));
            granted["chests"] = new JsonObject
            {
                ["visualIds"] = new JsonArray(chests.Select(c => (JsonNode)c.Key).ToArray()),
                ["contents"] = contents,
                ["wildcards"] = new JsonArray(chests.Select(c => (JsonNode)new JsonObject()).ToArray()),
                ["hasAdUpgrades"] = new JsonArray(chests.Select(c => (JsonNode)false).ToArray())
            };
            return granted;
        }

        private static JsonObject Merge(JsonNode received, JsonObject spent)
        {
            if (received == null)
                return spent;
            spent["received"] = (int)received["received"];
            spent["current"] = (int)received["current"];
            return spent;
        }
    }
}
