using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// A single-player match start (55 → 260): the player against a computer opponent on a board 4
    /// wide with a base row at each end, the player's base row first (y 0).
    /// </summary>
    public partial class GameServer
    {
        private const int BOARD_WIDTH = 4, BOARD_HEIGHT = 7, HAND_SIZE = 4, START_MANA = 3;

        /// <summary>
        /// The player draws the first cards of the chosen deck and has the first turn. A unit,
        /// hero or building may go on any tile of the row before the player's base; a spell takes
        /// no target.
        /// </summary>
        [Handles(55)]
        private void StartSingleplayer(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var deck = account.Decks.FirstOrDefault(d => (string)d["deckId"] == (string)request["deckId"]) ?? account.Decks.First();
            string cpu = "cpu-" + account.Uid;
            var cardTypes = Data("cards.json").AsArray().ToDictionary(c => (string)c["id"], c => (int)c["type"]);

            var tiles = new JsonArray();
            for (int y = 0; y < BOARD_HEIGHT; y++)
                for (int x = 0; x < BOARD_WIDTH; x++)
                    tiles.Add(string.Format("x{0}-y{1}", x, y));
            var front = Enumerable.Range(0, BOARD_WIDTH).Select(x => string.Format("x{0}-y1", x));

            var hand = new JsonArray();
            var playOptions = new JsonArray();
            var recycleOptions = new JsonArray();
            foreach (var templateId in deck["cards"].AsArray().Select(c => (string)c).Take(HAND_SIZE))
            {
                string cardId = "card-" + (hand.Count + 1);
                hand.Add(new JsonObject { ["id"] = cardId, ["tId"] = templateId, ["lvl"] = account.Collection[templateId][0] });
                var targets = cardTypes[templateId] == 2 ? new JsonArray() : new JsonArray(front.Select(t => (JsonNode)new JsonObject { ["tileId"] = t }).ToArray());
                playOptions.Add(new JsonObject { ["cardId"] = cardId, ["tiles"] = targets });
                recycleOptions.Add(cardId);
            }

            connection.Emit(260, new JsonObject
            {
                ["matchState"] = new JsonObject
                {
                    ["matchId"] = "match-" + Guid.NewGuid().ToString("N"),
                    ["boardConfigId"] = "Neutral_4x5",
                    ["board"] = new JsonObject
                    {
                        ["width"] = BOARD_WIDTH,
                        ["height"] = BOARD_HEIGHT,
                        ["tiles"] = tiles,
                        ["pieces"] = new JsonArray(BasePiece(account.Uid, 0, account.BaseHP), BasePiece(cpu, BOARD_HEIGHT - 1, account.BaseHP))
                    },
                    ["players"] = new JsonArray(
                        MatchPlayer(account.Uid, "player-" + account.Uid.Substring(account.Uid.Length - 4), account, (int)deck["kingdom"], true, hand),
                        MatchPlayer(cpu, "cpu", account, 0, false, new JsonArray()))
                },
                ["options"] = new JsonObject { ["playOptions"] = playOptions, ["recycleOptions"] = recycleOptions },
                ["gameResults"] = new JsonObject
                {
                    ["data"] = new JsonArray(
                        new JsonObject { ["type"] = "GameStartedResult", ["values"] = new JsonObject() },
                        new JsonObject { ["type"] = "TurnStartedResult", ["values"] = new JsonObject { ["playerId"] = account.Uid } })
                },
                ["turnEndsAt"] = Milliseconds(DateTime.UtcNow.AddSeconds(double.Parse((string)Data("config.json")["general"]["match-turn-timeout-speedy"])))
            });
        }

        /// <summary>
        /// A base goes on the first tile of its row; the client spreads it over the row. Its
        /// template id names no card, which is what makes it a base.
        /// </summary>
        private static JsonObject BasePiece(string controller, int row, int strength)
        {
            return new JsonObject { ["id"] = "base-" + controller, ["tId"] = "base", ["cId"] = controller, ["pId"] = "x0-y" + row, ["lvl"] = 1, ["str"] = strength, ["sts"] = new JsonArray() };
        }

        private static JsonObject MatchPlayer(string uid, string name, Account account, int kingdom, bool human, JsonArray hand)
        {
            return new JsonObject
            {
                ["uid"] = uid, ["displayName"] = name, ["rank"] = account.Rank, ["trophies"] = account.Trophies, ["kingdom"] = kingdom,
                ["maxMana"] = START_MANA, ["currentMana"] = START_MANA, ["isCpu"] = !human, ["isActive"] = human, ["isStarting"] = human, ["cards"] = hand
            };
        }
    }
}
