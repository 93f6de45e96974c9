// Game server stand-in: the debug build's cheats outside a match (1071-1081), applied to the account.
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// The debug build's cheats outside a match, applied to the account; each is acknowledged.
    /// </summary>
    public partial class GameServer
    {
        /// <summary>
        /// 1071 → 2071: one more copy of every card.
        /// </summary>
        [Handles(1071)]
        private void CheatGetCards(Connection connection, JsonNode request)
        {
            var cards = new JsonArray(Data("cards.json").AsArray().Select(c => (JsonNode)(string)c["id"]).ToArray());
            connection.Emit(2071, Grant(Player(connection), null, cards));
        }

        /// <summary>
        /// 1072 {resource, amount} → 2072: the amount of that resource, or of each of the
        /// account's resources when none is named.
        /// </summary>
        [Handles(1072)]
        private void CheatGetResources(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var resources = new JsonObject();
            foreach (var id in request?["resource"] != null ? new[] { (string)request["resource"] } : account.Resources.Keys.ToArray())
                resources[id] = (int)request["amount"];
            connection.Emit(2072, Grant(account, resources, null));
        }

        /// <summary>
        /// 1075: the starter deck once more, with its cards.
        /// </summary>
        [Handles(1075)]
        private void CheatGrantDecks(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var deck = Data("starter.json")["deck"].AsObject();
            Grant(account, null, deck["cards"].AsArray());
            deck["deckId"] = "deck-" + (account.Decks.Count + 1);
            account.Decks.Add(deck);
        }

        /// <summary>
        /// 1077: the account starts over from the starter data.
        /// </summary>
        [Handles(1077)]
        private void CheatResetUser(Connection connection, JsonNode request)
        {
            var account = connection.Account;
            account.Resources.Clear();
            account.Collection.Clear();
            account.Decks.Clear();
            account.BonusStars = 0;
            StartAccount(account);
        }

        /// <summary>
        /// 1078 {index}: one step of progress on the quest at that index, answered with the quests (316).
        /// </summary>
        [Handles(1078)]
        private void CheatQuestProgress(Connection connection, JsonNode request)
        {
            var quests = Player(connection).Quests;
            int index = request?["index"] == null ? -1 : (int)request["index"];
            if (index < 0 || index >= quests.Count)
                throw new ServerError(400, INVALID_PARAMETERS, "No quest at index " + index);
            quests[index].Progress++;
            QuestRefresh(connection, null);
        }

        /// <summary>
        /// 1080 {amount}: trophies added, the rank following them.
        /// </summary>
        [Handles(1080)]
        private void CheatGetTrophies(Connection connection, JsonNode request)
        {
            SetTrophies(Player(connection), Player(connection).Trophies + (int)request["amount"]);
        }

        /// <summary>
        /// 1081: no trophies, the lowest rank.
        /// </summary>
        [Handles(1081)]
        private void CheatResetTrophies(Connection connection, JsonNode request)
        {
            SetTrophies(Player(connection), 0);
        }

        private void SetTrophies(Account account, int trophies)
        {
            account.Trophies = trophies;
            account.Rank = RankOf(trophies);
            account.HighestRank = System.Math.Min(account.HighestRank, account.Rank);
        }
    }
}
