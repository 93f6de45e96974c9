// Game server stand-in: matches against the stand-in opponent, from matchmaking to resume and results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// A card in a match: its id in the match, its template and level.
    /// </summary>
    public class MatchCard
    {
        public string Id, TemplateId;
        public int Level;
    }

    /// <summary>
    /// A match of the player against the stand-in opponent, which only ends its turns. The board is
    /// 4 wide with a base row at each end, the player's base row first (y 0).
    /// </summary>
    public class Match
    {
        public string Id, Opponent, Mode, StageId;
        public Account Player;
        public int Mana, MaxMana, Turn = 1;
        public DateTime TurnEndsAt;
        public List<MatchCard> Hand = new List<MatchCard>();
        public Queue<MatchCard> Deck = new Queue<MatchCard>();
        public List<JsonObject> Pieces = new List<JsonObject>();
        /// <summary>
        /// The options last sent: the client names a card and a target by their index there.
        /// </summary>
        public List<KeyValuePair<MatchCard, List<string>>> PlayOptions = new List<KeyValuePair<MatchCard, List<string>>>();
        public List<MatchCard> RecycleOptions = new List<MatchCard>();
        /// <summary>
        /// Quest progress made in this match, by quest objective.
        /// </summary>
        public Dictionary<string, int> Progress = new Dictionary<string, int>();
    }

    public partial class Account
    {
        /// <summary>
        /// The account's unfinished match, offered at the next login.
        /// </summary>
        public Match Match;
        public DateTime LastWinDay;
    }

    /// <summary>
    /// Matches: matchmaking (50, 51) and the campaign start (55) → 260; play (83), recycle (84),
    /// end turn (81), emote (86) → 261 or 264; forfeit (82), the win cheat (1073) → 261 with the
    /// match results; resume (85) → 263; gameplay cheats (1076). Replies carry the request's echo.
    /// </summary>
    public partial class GameServer
    {
        private const int BOARD_WIDTH = 4, BOARD_HEIGHT = 7, HAND_SIZE = 4, START_MANA = 3, UNKNOWN_MATCH = 3110;
        private const int DEFAULT = 0, CONCEDED = 1;

        /// <summary>
        /// How long matchmaking takes to find the stand-in opponent.
        /// </summary>
        public TimeSpan MatchmakingTime = TimeSpan.FromSeconds(1);

        private readonly HashSet<Connection> searching = new HashSet<Connection>();

        /// <summary>
        /// The search is confirmed (250); the opponent is found after MatchmakingTime unless the
        /// search is cancelled first.
        /// </summary>
        [Handles(50)]
        private void StartMatchmaking(Connection connection, JsonNode request)
        {
            connection.Emit(250, new JsonObject());
            searching.Add(connection);
            System.Threading.Tasks.Task.Delay(MatchmakingTime).ContinueWith(_ =>
            {
                lock (StateLock)
                {
                    if (searching.Remove(connection))
                        StartMatch(connection, (string)request["deckId"], (string)request["mode"], null);
                }
            });
        }

        [Handles(51)]
        private void CancelMatchmaking(Connection connection, JsonNode request)
        {
            searching.Remove(connection);
            connection.Emit(251, new JsonObject());
        }

        [Handles(55)]
        private void StartSingleplayer(Connection connection, JsonNode request)
        {
            StartMatch(connection, (string)request["deckId"], "campaign", (string)request["stageId"]);
        }

        /// <summary>
        /// The player draws the first cards of the chosen deck, in its order, and has the first turn.
        /// </summary>
        private void StartMatch(Connection connection, string deckId, string mode, string stageId, string opponent = null)
        {
            var account = Player(connection);
            var deck = account.Decks.FirstOrDefault(d => (string)d["deckId"] == deckId) ?? account.Decks.First();
            var match = new Match { Id = "match-" + Guid.NewGuid().ToString("N"), Player = account, Opponent = opponent ?? "cpu-" + account.Uid, Mode = mode, StageId = stageId, Mana = START_MANA, MaxMana = START_MANA };
            int n = 0;
            foreach (var templateId in deck["cards"].AsArray().Select(c => (string)c))
                match.Deck.Enqueue(new MatchCard { Id = "card-" + ++n, TemplateId = templateId, Level = account.Collection[templateId][0] });
            while (match.Hand.Count < HAND_SIZE && match.Deck.Count > 0)
                match.Hand.Add(match.Deck.Dequeue());
            match.Pieces.Add(BasePiece(account.Uid, 0, account.BaseHP));
            match.Pieces.Add(BasePiece(match.Opponent, BOARD_HEIGHT - 1, account.BaseHP));
            account.Match = match;
            match.TurnEndsAt = TurnEnd();

            connection.Emit(260, new JsonObject
            {
                ["matchState"] = MatchState(match),
                ["options"] = Options(match),
                ["gameResults"] = Results(Result("GameStartedResult"), Result("TurnStartedResult", "playerId", account.Uid)),
                ["turnEndsAt"] = Milliseconds(match.TurnEndsAt)
            });
        }

        [Handles(83)]
        private void PlayCard(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            int cardIndex = (int)request["cardIndex"], targetIndex = (int)request["targetIndex"];
            if (cardIndex < 0 || cardIndex >= match.PlayOptions.Count)
                throw new ServerError(400, INVALID_PARAMETERS, "No play option " + cardIndex);
            var option = match.PlayOptions[cardIndex];
            var card = option.Key;
            string tile = targetIndex >= 0 && targetIndex < option.Value.Count ? option.Value[targetIndex] : null;
            var template = CardData(card.TemplateId);
            int type = (int)template["type"];
            if (type != 2 && tile == null)
                throw new ServerError(400, INVALID_PARAMETERS, "No target " + targetIndex);

            string uid = match.Player.Uid;
            match.Hand.Remove(card);
            match.Mana -= (int)template["mana"];
            var results = new List<JsonNode>
            {
                Result("ManaChangedResult", "playerId", uid, "newValue", match.Mana),
                Result("CardPlayedResult", "cardId", card.Id, "tileId", tile, "playerId", uid, "templateId", card.TemplateId, "level", card.Level)
            };
            if (type != 2)
            {
                string[] spawned = { "UnitSpawnedResult", "HeroSpawnedResult", null, "BuildingSpawnedResult" };
                string[] idKey = { "unitId", "heroId", null, "buildingId" };
                int strength = template["str"] == null ? 0 : (int)template["str"][card.Level - 1];
                string pieceId = "piece-" + card.Id;
                match.Pieces.Add(new JsonObject { ["id"] = pieceId, ["tId"] = card.TemplateId, ["cId"] = uid, ["pId"] = tile, ["lvl"] = card.Level, ["str"] = strength, ["sts"] = new JsonArray() });
                results.Add(Result(spawned[type], idKey[type], pieceId, "templateId", card.TemplateId, "level", card.Level, "playerId", uid, "tileId", tile, "strength", strength));
            }
            AddProgress(match, type == 2 ? "play-spells" : "play-units", 1);
            SendResults(connection, match, request, results);
        }

        /// <summary>
        /// The card goes under the deck and the next card of the deck takes its place.
        /// </summary>
        [Handles(84)]
        private void RecycleCard(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            int cardIndex = (int)request["cardIndex"];
            if (cardIndex < 0 || cardIndex >= match.RecycleOptions.Count)
                throw new ServerError(400, INVALID_PARAMETERS, "No recycle option " + cardIndex);
            var card = match.RecycleOptions[cardIndex];
            match.Hand.Remove(card);
            match.Deck.Enqueue(card);
            var results = new List<JsonNode>
            {
                Result("CardRecycledResult", "cardId", card.Id),
                Result("CardDiscardedResult", "playerId", match.Player.Uid, "cardId", card.Id)
            };
            Draw(match, results);
            SendResults(connection, match, request, results);
        }

        /// <summary>
        /// The turn passes to the stand-in opponent, which ends it at once; the player's next turn
        /// brings one more mana (up to mana-max), full mana and a card.
        /// </summary>
        [Handles(81)]
        private void EndTurn(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            string uid = match.Player.Uid;
            match.Turn++;
            match.MaxMana = Math.Min(match.MaxMana + 1, int.Parse((string)Data("config.json")["general"]["mana-max"]));
            match.Mana = match.MaxMana;
            match.TurnEndsAt = TurnEnd();
            var results = new List<JsonNode>
            {
                Result("TurnEndedResult", "playerId", uid),
                Result("TurnStartedResult", "playerId", match.Opponent),
                Result("WaitResult", "context", "ai-think"),
                Result("TurnEndedResult", "playerId", match.Opponent),
                Result("TurnStartedResult", "playerId", uid),
                Result("MaxManaChangedResult", "playerId", uid, "newValue", match.MaxMana),
                Result("ManaChangedResult", "playerId", uid, "newValue", match.Mana)
            };
            Draw(match, results);
            SendResults(connection, match, request, results);
        }

        /// <summary>
        /// The stand-in opponent answers an emote with the same emote.
        /// </summary>
        [Handles(86)]
        private void Emote(Connection connection, JsonNode request)
        {
            MatchOf(connection, request);
            connection.Emit(264, new JsonObject { ["echo"] = (string)request["echo"], ["emote"] = (string)request["emote"] });
        }

        [Handles(82)]
        private void Forfeit(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            EndMatch(connection, match, match.Opponent, CONCEDED, (string)request["echo"]);
        }

        [Handles(1073)]
        private void WinCheat(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            EndMatch(connection, match, match.Player.Uid, DEFAULT, null);
        }

        /// <summary>
        /// Cheats in a match: "mana" fills the mana to mana-max, "draw" draws a card, "recycle"
        /// recycles the whole hand, "clear" removes the units and buildings from the
        /// board.
        /// </summary>
        [Handles(1076)]
        private void GameplayCheat(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            string uid = match.Player.Uid;
            var results = new List<JsonNode>();
            switch ((string)request["cheat"])
            {
                case "mana":
                    match.Mana = match.MaxMana = int.Parse((string)Data("config.json")["general"]["mana-max"]);
                    results.Add(Result("MaxManaChangedResult", "playerId", uid, "newValue", match.MaxMana));
                    results.Add(Result("ManaChangedResult", "playerId", uid, "newValue", match.Mana));
                    break;
                case "draw":
                    Draw(match, results, match.Hand.Count + 1);
                    break;
                case "recycle":
                    foreach (var card in match.Hand.ToList())
                    {
                        match.Hand.Remove(card);
                        match.Deck.Enqueue(card);
                        results.Add(Result("CardRecycledResult", "cardId", card.Id));
                        results.Add(Result("CardDiscardedResult", "playerId", uid, "cardId", card.Id));
                    }
                    Draw(match, results);
                    break;
                case "clear":
                    foreach (var piece in match.Pieces.Where(p => (string)p["tId"] != "base").ToList())
                    {
                        match.Pieces.Remove(piece);
                        results.Add(Result("TileObjectDestroyedResult", "tileObjectId", (string)piece["id"]));
                    }
                    break;
                default:
                    throw new ServerError(400, INVALID_PARAMETERS, "Unknown cheat " + request["cheat"]);
            }
            SendResults(connection, match, request, results);
        }

        /// <summary>
        /// 263: the unfinished match as it stands, the player's turn again.
        /// </summary>
        [Handles(85)]
        private void ResumeMatch(Connection connection, JsonNode request)
        {
            var match = MatchOf(connection, request);
            match.TurnEndsAt = TurnEnd();
            connection.Emit(263, new JsonObject
            {
                ["echo"] = (string)request["echo"],
                ["matchId"] = match.Id,
                ["options"] = Options(match),
                ["matchState"] = MatchState(match),
                ["turnEndsAt"] = Milliseconds(match.TurnEndsAt)
            });
        }

        /// <summary>
        /// The match ends with winner as the winning side: the player's rewards are applied to the
        /// account (a ranked match: coins and a trophy for a win, a trophy less for a loss; the day's
        /// first win adds first-win-currency) and its quests progress. 261 carries the end result and the rewards.
        /// </summary>
        public void EndMatch(Connection connection, Match match, string winner, int reason, string echo)
        {
            var account = match.Player;
            account.Match = null;
            bool won = winner == account.Uid;
            var general = Data("config.json")["general"];
            var resources = new JsonObject();
            int rankReward = 0;
            bool firstWin = false;
            int trophies = account.Trophies;
            if (match.Mode == "ranked")
            {
                if (won)
                {
                    firstWin = account.LastWinDay != DateTime.UtcNow.Date;
                    account.LastWinDay = DateTime.UtcNow.Date;
                    rankReward = int.Parse((string)general["ranked-play-coin-reward-amount"]) + (firstWin ? int.Parse((string)general["first-win-currency"]) : 0);
                    resources["soft"] = rankReward;
                }
                SetTrophies(account, Math.Max(0, account.Trophies + (won ? 1 : -1)));
            }
            if (match.Mode == "campaign" && won)
                CompleteStage(account, match.StageId, resources);
            AddProgress(match, "play-matches", 1);
            if (won)
                AddProgress(match, "win-matches", 1);
            var questProgress = ProgressQuests(account, match.Progress);

            var rewards = Grant(account, (JsonObject)resources.DeepClone(), null);
            rewards["rankReward"] = rankReward;
            rewards["hasFirstWin"] = firstWin;
            rewards["hasBonusStar"] = false;
            rewards["trophies"] = new JsonObject { ["previous"] = trophies, ["dif"] = account.Trophies - trophies, ["current"] = account.Trophies };
            var players = new JsonObject();
            foreach (var uid in new[] { account.Uid, match.Opponent })
                players[uid] = new JsonObject { ["deck"] = new JsonObject(), ["kingdom"] = 0, ["rank"] = account.Rank, ["trophies"] = account.Trophies };

            connection.Emit(261, new JsonObject
            {
                ["echo"] = echo,
                ["turnEndsAt"] = 0,
                ["options"] = null,
                ["gameResults"] = Results(Result("GameEndedResult", "winningPlayerId", winner)),
                ["matchResults"] = new JsonObject
                {
                    ["winner"] = won,
                    ["reason"] = reason,
                    ["rewards"] = rewards,
                    ["players"] = players,
                    ["quests"] = questProgress
                }
            });
        }

        /// <summary>
        /// The id of the account's unfinished match, or null (the startup data's activeMatchId).
        /// </summary>
        public static string ActiveMatchId(Account account)
        {
            return account.Match?.Id;
        }

        private int RankOf(int trophies)
        {
            return Data("config.json")["ranks"].AsArray().Where(r => (int)r[1] <= trophies).Select(r => (int)r[0]).DefaultIfEmpty(20).Min();
        }

        /// <summary>
        /// The account's match named by the request; another id is refused with 3110.
        /// </summary>
        private Match MatchOf(Connection connection, JsonNode request)
        {
            var match = Player(connection).Match;
            if (match == null || match.Id != (string)request?["matchId"])
                throw new ServerError(400, UNKNOWN_MATCH, "Unknown match " + request?["matchId"]);
            return match;
        }

        private static void AddProgress(Match match, string objective, int amount)
        {
            int progress;
            match.Progress.TryGetValue(objective, out progress);
            match.Progress[objective] = progress + amount;
        }

        private void Draw(Match match, List<JsonNode> results, int handSize = HAND_SIZE)
        {
            while (match.Hand.Count < handSize && match.Deck.Count > 0)
            {
                var card = match.Deck.Dequeue();
                match.Hand.Add(card);
                results.Add(Result("CardDrawnResult", "playerId", match.Player.Uid, "templateId", card.TemplateId, "cardId", card.Id, "level", card.Level));
            }
        }

        private void SendResults(Connection connection, Match match, JsonNode request, List<JsonNode> results)
        {
            connection.Emit(261, new JsonObject
            {
                ["echo"] = (string)request["echo"],
                ["turnEndsAt"] = Milliseconds(match.TurnEndsAt),
                ["options"] = Options(match),
                ["gameResults"] = Results(results.ToArray())
            });
        }

        private DateTime TurnEnd()
        {
            return DateTime.UtcNow.AddSeconds(double.Parse((string)Data("config.json")["general"]["match-turn-timeout-speedy"]));
        }

        private JsonNode CardData(string templateId)
        {
            return Data("cards.json").AsArray().First(c => (string)c["id"] == templateId);
        }

        /// <summary>
        /// A hand card the player can pay for may go on any free tile of the row before the
        /// player's base (a spell takes no target); every hand card may be recycled.
        /// </summary>
        private JsonObject Options(Match match)
        {
            var free = Enumerable.Range(0, BOARD_WIDTH).Select(x => string.Format("x{0}-y1", x)).Where(t => match.Pieces.All(p => (string)p["pId"] != t)).ToList();
            match.PlayOptions = match.Hand.Where(c => (int)CardData(c.TemplateId)["mana"] <= match.Mana)
                .Select(c => new KeyValuePair<MatchCard, List<string>>(c, (int)CardData(c.TemplateId)["type"] == 2 ? new List<string>() : free))
                .Where(o => (int)CardData(o.Key.TemplateId)["type"] == 2 || o.Value.Count > 0).ToList();
            match.RecycleOptions = match.Hand.ToList();
            return new JsonObject
            {
                ["playOptions"] = new JsonArray(match.PlayOptions.Select(o => (JsonNode)new JsonObject
                {
                    ["cardId"] = o.Key.Id,
                    ["tiles"] = new JsonArray(o.Value.Select(t => (JsonNode)new JsonObject { ["tileId"] = t }).ToArray())
                }).ToArray()),
                ["recycleOptions"] = new JsonArray(match.RecycleOptions.Select(c => (JsonNode)c.Id).ToArray())
            };
        }

        private JsonObject MatchState(Match match)
        {
            var account = match.Player;
            var tiles = new JsonArray();
            for (int y = 0; y < BOARD_HEIGHT; y++)
                for (int x = 0; x < BOARD_WIDTH; x++)
                    tiles.Add(string.Format("x{0}-y{1}", x, y));
            var hand = new JsonArray(match.Hand.Select(c => (JsonNode)new JsonObject
            {
                ["id"] = c.Id, ["tId"] = c.TemplateId, ["lvl"] = c.Level, ["mc"] = (int)CardData(c.TemplateId)["mana"],
                ["str"] = CardData(c.TemplateId)["str"] == null ? 0 : (int)CardData(c.TemplateId)["str"][c.Level - 1]
            }).ToArray());
            var deck = account.Decks.First();
            return new JsonObject
            {
                ["matchId"] = match.Id,
                ["boardConfigId"] = "Neutral_4x5",
                ["board"] = new JsonObject
                {
                    ["width"] = BOARD_WIDTH,
                    ["height"] = BOARD_HEIGHT,
                    ["tiles"] = tiles,
                    ["pieces"] = new JsonArray(match.Pieces.Select(p => p.DeepClone()).ToArray())
                },
                ["players"] = new JsonArray(
                    MatchPlayer(account.Uid, account.Name, account, (int)deck["kingdom"], true, hand, match),
                    MatchPlayer(match.Opponent, OpponentName(match), account, 0, false, new JsonArray(), match))
            };
        }

        private static JsonObject Result(string type, params object[] values)
        {
            var fields = new JsonObject();
            for (int i = 0; i < values.Length; i += 2)
                fields[(string)values[i]] = values[i + 1] == null ? null : JsonValue.Create(values[i + 1]);
            return new JsonObject { ["type"] = type, ["values"] = fields };
        }

        private static JsonObject Results(params JsonNode[] results)
        {
            return new JsonObject { ["data"] = new JsonArray(results) };
        }

        /// <summary>
        /// A base goes on the first tile of its row; the client spreads it over the row. Its
        /// template id names no card, which is what makes it a base.
        /// </summary>
        private static JsonObject BasePiece(string controller, int row, int strength)
        {
            return new JsonObject { ["id"] = "base-" + controller, ["tId"] = "base", ["cId"] = controller, ["pId"] = "x0-y" + row, ["lvl"] = 1, ["str"] = strength, ["sts"] = new JsonArray() };
        }

        private static JsonObject MatchPlayer(string uid, string name, Account account, int kingdom, bool human, JsonArray hand, Match match)
        {
            return new JsonObject
            {
                ["uid"] = uid, ["displayName"] = name, ["rank"] = account.Rank, ["trophies"] = account.Trophies, ["kingdom"] = kingdom,
                ["maxMana"] = human ? match.MaxMana : START_MANA, ["currentMana"] = human ? match.Mana : START_MANA, ["isCpu"] = !human, ["isActive"] = human, ["isStarting"] = human, ["cards"] = hand
            };
        }
    }
}
