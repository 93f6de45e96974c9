// Game server stand-in: deck create, update and delete, card fuse and convert.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// Deck create, update and delete (41, 42, 43), card fuse (70) and card convert (72), against
    /// the account's collection and resources.
    /// </summary>
    public partial class GameServer
    {
        private const int NOT_ENOUGH_RESOURCES = 1002;
        private const int MAX_LEVEL = 5;
        private int nextDeckId = 100;

        /// <summary>
        /// The accounts made so far, in the order of their first sign-in (a test sets up their
        /// state).
        /// </summary>
        public IEnumerable<Account> Accounts
        {
            get { return logins.Values.Select(l => l.Account); }
        }

        [Handles(41)]
        private void DeckCreate(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var deck = CheckedDeck(account, request);
            deck["deckId"] = "deck-" + nextDeckId++;
            account.Decks.Add(deck);
            connection.Emit(241, new JsonObject { ["deckId"] = (string)deck["deckId"] });
        }

        [Handles(42)]
        private void DeckUpdate(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            int index = DeckIndex(account, request);
            var deck = CheckedDeck(account, request);
            deck["deckId"] = (string)request["deckId"];
            account.Decks[index] = deck;
        }

        [Handles(43)]
        private void DeckDelete(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            account.Decks.RemoveAt(DeckIndex(account, request));
        }

        /// <summary>
        /// The card goes up one level for the copies its level needs (each missing copy is paid
        /// for with the rarity's fusion ratio in fusion stones) and the level's coins; surplus
        /// copies stay.
        /// </summary>
        [Handles(70)]
        private void FuseCard(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            string cardId = (string)request?["cardId"];
            int[] entry;
            if (cardId == null || !account.Collection.TryGetValue(cardId, out entry) || entry[0] >= MAX_LEVEL)
                throw new ServerError(400, INVALID_PARAMETERS, "Card " + cardId + " cannot be fused");
            string rarity = Rarity(cardId);
            var config = Data("config.json");
            int target = (int)config["cardExp"][rarity][entry[0] - 1];
            int stones = Math.Max(0, target - entry[1]) * int.Parse((string)config["general"]["card-fusion-ratio-" + rarity]);
            int coins = (int)config["cardCost"][rarity][entry[0] - 1];
            if (Amount(account, "wildcard") < stones || Amount(account, "soft") < coins)
                throw new ServerError(400, NOT_ENOUGH_RESOURCES, "Not enough fusion stones or coins to fuse " + cardId);

            var resources = new JsonObject
            {
                ["wildcard"] = Spend(account, "wildcard", stones),
                ["soft"] = Spend(account, "soft", coins)
            };
            entry[0]++;
            entry[1] = Math.Max(0, entry[1] - target);
            connection.Emit(270, new JsonObject
            {
                ["level"] = new JsonArray(account.Level, account.Experience, account.BaseHP),
                ["card"] = new JsonObject { ["cardId"] = cardId, ["exp"] = entry[1], ["level"] = entry[0] },
                ["resources"] = resources
            });
        }

        /// <summary>
        /// The copies held by cards at the top level become fusion stones at the rarity's
        /// conversion rate.
        /// </summary>
        [Handles(72)]
        private void ConvertCards(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var rates = ((string)Data("config.json")["general"]["card-conversion"]).Split(',').Select(int.Parse).ToArray();
            int stones = 0;
            foreach (var pair in account.Collection.Where(c => c.Value[0] >= MAX_LEVEL))
            {
                stones += Math.Max(0, pair.Value[1]) * rates[Array.IndexOf(RARITIES, Rarity(pair.Key))];
                pair.Value[1] = 0;
            }
            var rewards = Grant(account, new JsonObject { ["wildcard"] = stones }, null);
            connection.Emit(272, new JsonObject { ["rewards"] = rewards });
        }

        /// <summary>
        /// A deck as the client sends it: a name, a kingdom, and the deck size of cards the
        /// account owns.
        /// </summary>
        private JsonObject CheckedDeck(Account account, JsonNode request)
        {
            var cards = request?["cards"]?.AsArray().Select(c => (string)c).ToList() ?? new List<string>();
            string name = (string)request?["name"];
            int kingdom = request?["kingdom"] == null ? -1 : (int)request["kingdom"];
            if (string.IsNullOrEmpty(name) || kingdom < 0 || cards.Count != int.Parse((string)Data("config.json")["general"]["deck-size"])
                || cards.Any(c => !account.Collection.ContainsKey(c)))
                throw new ServerError(400, INVALID_PARAMETERS, "Invalid deck");
            return new JsonObject { ["name"] = name, ["kingdom"] = kingdom, ["cards"] = new JsonArray(cards.Select(c => (JsonNode)c).ToArray()) };
        }

        private static int DeckIndex(Account account, JsonNode request)
        {
            string deckId = (string)request?["deckId"];
            int index = account.Decks.FindIndex(d => (string)d["deckId"] == deckId);
            if (index < 0)
                throw new ServerError(400, INVALID_PARAMETERS, "No deck " + deckId);
            return index;
        }

        private string Rarity(string cardId)
        {
            return (string)Data("cards.json").AsArray().First(c => (string)c["id"] == cardId)["rarity"];
        }

        private static int Amount(Account account, string resource)
        {
            int amount;
            account.Resources.TryGetValue(resource, out amount);
            return amount;
        }

        private static JsonObject Spend(Account account, string resource, int amount)
        {
            account.Resources[resource] = Amount(account, resource) - amount;
            return new JsonObject { ["spent"] = amount, ["received"] = 0, ["current"] = account.Resources[resource], ["hasAdUpgrade"] = false };
        }
    }
}
