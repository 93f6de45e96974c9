// Game server stand-in: the player's game state, startup data, game info, gifts and quests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// A quest the player holds: its config id, progress, whether its reward was taken, and
    /// whether it may still be swapped for free before the next quest reset.
    /// </summary>
    public class QuestSlot
    {
        public string Id;
        public int Progress;
        public bool Collected;
        public bool CanCancel = true;
    }

    /// <summary>
    /// The player's game state. A new account gets it from data/starter.json on its first
    /// request.
    /// </summary>
    public partial class Account
    {
        public bool Started;
        public int Experience, BaseHP, Trophies, Rank, HighestRank, BonusStars;
        public Dictionary<string, int[]> Collection = new Dictionary<string, int[]>();
        public List<JsonObject> Decks = new List<JsonObject>();
        public List<QuestSlot> Quests = new List<QuestSlot>();
        public DateTime QuestReset;
        public JsonObject Campaign = new JsonObject();
        public List<JsonNode> Gifts = new List<JsonNode>();
    }

    /// <summary>
    /// Startup data (40 → 240), player game info (45 → 245) and quests (110, 112, 116), from the
    /// data files and the account's state.
    /// </summary>
    public partial class GameServer
    {
        private const int INVALID_PARAMETERS = 1001;
        private static readonly string[] RARITIES = { "common", "rare", "epic", "legendary" };

        private readonly Dictionary<string, JsonNode> data = new Dictionary<string, JsonNode>();
        private readonly DateTime startedAt = DateTime.UtcNow;

        /// <summary>
        /// A data file, read once; callers get a copy to change.
        /// </summary>
        public JsonNode Data(string name)
        {
            JsonNode node;
            if (!data.TryGetValue(name, out node))
                data[name] = node = JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, name)));
            return node.DeepClone();
        }

        public static long Milliseconds(DateTime time)
        {
            return new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The account's state, set from the starter data the first time, with quests renewed
        /// when their reset time has passed.
        /// </summary>
        public Account Player(Connection connection)
        {
            var account = connection.Account;
            if (!account.Started)
                StartAccount(account);
            ResetQuestsIfDue(account);
            return account;
        }

        /// <summary>
        /// A new account's state, from data/starter.json.
        /// </summary>
        public void StartAccount(Account account)
        {
            var starter = Data("starter.json");
            var level = starter["level"].AsArray();
            account.Level = (int)level[0];
            account.Experience = (int)level[1];
            account.BaseHP = (int)level[2];
            account.Trophies = (int)starter["trophies"];
            account.Rank = account.HighestRank = (int)starter["rank"];
            foreach (var pair in starter["resources"].AsObject())
                account.Resources[pair.Key] = (int)pair.Value;
            foreach (var card in starter["cards"].AsArray())
                account.Collection[(string)card] = new[] { 1, 0 };
            account.Cards = account.Collection.Count;
            var deck = starter["deck"].AsObject();
            deck["deckId"] = "deck-1";
            account.Decks.Add(deck);
            account.Quests = starter["quests"].AsArray().Select(q => new QuestSlot { Id = (string)q }).ToList();
            ProgressQuests(account, StartingQuestProgress);
            account.QuestReset = DateTime.UtcNow.AddHours((double)Data("config.json")["timers"]["questResetHours"]);
            account.Campaign = starter["campaign"].AsObject();
            account.Gifts = starter["gifts"].AsArray().ToList();
            account.Started = true;
        }

        [Handles(40)]
        private void StartupData(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var config = Data("config.json");
            var general = config["general"].AsObject();
            foreach (var rarity in RARITIES)
            {
                for (int level = 1; level <= 5; level++)
                {
                    general[string.Format("card-exp-required-{0}-level-{1}", rarity, level)] = config["cardExp"][rarity][level - 1].ToString();
                    general[string.Format("card-currency-required-{0}-level-{1}", rarity, level)] = config["cardCost"][rarity][level - 1].ToString();
                }
            }

            var localization = new JsonObject();
            foreach (var language in config["languages"].AsArray())
            {
                var file = string.Format("localization/{0}.json", language);
                localization[(string)language] = new JsonObject
                {
                    ["url"] = string.Format("http://127.0.0.1:{0}/{1}", Port, file),
                    ["hash"] = Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(Path.Combine(DataDir, file))))
                };
            }

            var events = new JsonObject();
            foreach (var pair in config["events"].AsObject())
            {
                events[pair.Key] = new JsonObject
                {
                    ["start"] = Milliseconds(startedAt.AddHours((double)pair.Value["startHours"])),
                    ["end"] = Milliseconds(startedAt.AddHours((double)pair.Value["endHours"])),
                    ["shopLink"] = (int)pair.Value["shopLink"]
                };
            }

            var startupConfig = new JsonObject
            {
                ["cards"] = CardTemplates(),
                ["ranks"] = new JsonArray(config["ranks"].AsArray().Select(r => (JsonNode)new JsonObject
                {
                    ["rank"] = (int)r[0],
                    ["minTrophy"] = (int)r[1],
                    ["rewards"] = Rewards(r.AsArray().Count > 2 ? (int)r[2] : 0)
                }).ToArray()),
                ["brackets"] = new JsonArray(config["brackets"].AsArray().Select(b => (JsonNode)new JsonObject
                {
                    ["bracket"] = (int)b[0],
                    ["minTrophy"] = (int)b[1],
                    ["rewards"] = Rewards((int)b[2])
                }).ToArray()),
                ["levels"] = new JsonArray(config["levels"].AsArray().Select(l => l == null ? null : (JsonNode)new JsonObject
                {
                    ["expRequired"] = (int)l[0],
                    ["baseHP"] = (int)l[1]
                }).ToArray()),
                ["chests"] = new JsonArray(),
                ["general"] = general.DeepClone(),
                ["shop"] = config["shop"].DeepClone(),
                ["discounts"] = config["discounts"].DeepClone(),
                ["campaign"] = config["campaign"].DeepClone(),
                ["events"] = events,
                ["quests"] = config["quests"].DeepClone(),
                ["localization"] = localization
            };

            var resources = new JsonObject();
            foreach (var pair in account.Resources)
                resources[pair.Key] = pair.Value;
            var user = new JsonObject
            {
                ["profile"] = new JsonObject
                {
                    ["level"] = new JsonArray(account.Level, account.Experience, account.BaseHP),
                    ["uid"] = account.Uid,
                    ["name"] = account.Name
                },
                ["cards"] = new JsonArray(account.Collection.Select(c => (JsonNode)new JsonObject { ["cardId"] = c.Key, ["level"] = c.Value[0], ["exp"] = c.Value[1] }).ToArray()),
                ["decks"] = new JsonArray(account.Decks.Select(d => d.DeepClone()).ToArray()),
                ["trophies"] = account.Trophies,
                ["bonusStars"] = account.BonusStars,
                ["rank"] = account.Rank,
                ["highestRank"] = account.HighestRank,
                ["offers"] = new JsonObject { ["consumed"] = new JsonArray(), ["offers"] = new JsonArray(), ["limited"] = new JsonObject() },
                ["quests"] = QuestRows(account),
                ["resources"] = resources,
                ["campaign"] = account.Campaign.DeepClone()
            };

            connection.Emit(240, new JsonObject
            {
                ["hash"] = Convert.ToHexString(SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(startupConfig.ToJsonString()))),
                ["version"] = typeof(GameServer).Assembly.GetName().Version.ToString(),
                ["config"] = startupConfig,
                ["user"] = user,
                ["timers"] = Timers(account),
                ["maintenance"] = PlannedMaintenance == null ? null : new JsonArray(
                    new DateTimeOffset(PlannedMaintenance.Value).ToUnixTimeMilliseconds().ToString(),
                    new DateTimeOffset(PlannedMaintenance.Value.AddHours(1)).ToUnixTimeMilliseconds().ToString()),
                ["activeMatchId"] = ActiveMatchId(account)
            });
        }

        /// <summary>
        /// The gifts waiting for the player are granted and sent, each with its context.
        /// </summary>
        [Handles(45)]
        private void PlayerGameInfo(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var rewards = new JsonArray();
            foreach (var gift in account.Gifts)
            {
                rewards.Add(new JsonObject
                {
                    ["context"] = (string)gift["context"],
                    ["rewards"] = Grant(account, gift["resources"]?.AsObject(), gift["cards"]?.AsArray())
                });
            }
            account.Gifts.Clear();
            connection.Emit(245, new JsonObject { ["rewards"] = rewards });
        }

        /// <summary>
        /// A finished quest's reward is granted once.
        /// </summary>
        [Handles(110)]
        private void QuestComplete(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var quest = QuestAt(account, request);
            var config = Data("config.json")["quests"][quest.Id];
            if (quest.Collected || quest.Progress < (int)config["amount"])
                throw new ServerError(400, INVALID_PARAMETERS, "Quest " + quest.Id + " is not finished or already claimed");
            quest.Collected = true;
            var rewards = Grant(account, config["rewards"]["resources"]?.AsObject(), config["rewards"]["cards"]?.AsArray());
            connection.Emit(310, new JsonObject { ["quests"] = QuestRows(account), ["rewards"] = rewards });
        }

        /// <summary>
        /// The quest is swapped for one the player does not hold; the first swap before a reset is
        /// free, later ones are paid for with an ad on the client.
        /// </summary>
        [Handles(112)]
        private void QuestCancel(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var quest = QuestAt(account, request);
            account.Quests[account.Quests.IndexOf(quest)] = new QuestSlot { Id = NewQuest(account, quest.Id), CanCancel = false };
            account.Quests.ForEach(q => q.CanCancel = false);
            connection.Emit(312, new JsonObject { ["quests"] = QuestRows(account) });
        }

        [Handles(116)]
        private void QuestRefresh(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            connection.Emit(316, new JsonObject { ["quests"] = QuestRows(account), ["timers"] = Timers(account) });
        }

        private QuestSlot QuestAt(Account account, JsonNode request)
        {
            int index = request?["questIndex"] == null ? -1 : (int)request["questIndex"];
            if (index < 0 || index >= account.Quests.Count)
                throw new ServerError(400, INVALID_PARAMETERS, "No quest at index " + index);
            return account.Quests[index];
        }

        /// <summary>
        /// At the reset time claimed quests make way for new ones and every quest may be swapped
        /// again.
        /// </summary>
        private void ResetQuestsIfDue(Account account)
        {
            if (DateTime.UtcNow < account.QuestReset)
                return;
            double hours = (double)Data("config.json")["timers"]["questResetHours"];
            while (account.QuestReset <= DateTime.UtcNow)
                account.QuestReset = account.QuestReset.AddHours(hours);
            for (int i = 0; i < account.Quests.Count; i++)
            {
                if (account.Quests[i].Collected)
                    account.Quests[i] = new QuestSlot { Id = NewQuest(account, account.Quests[i].Id) };
                account.Quests[i].CanCancel = true;
            }
        }

        private string NewQuest(Account account, string replaced)
        {
            return Data("config.json")["quests"].AsObject().Select(q => q.Key)
                .First(id => id != replaced && account.Quests.All(q => q.Id != id));
        }

        /// <summary>
        /// The rows the client reads: [type, id, collected, progress, canCancel, "", target].
        /// </summary>
        private JsonArray QuestRows(Account account)
        {
            var quests = Data("config.json")["quests"];
            return new JsonArray(account.Quests.Select(q => (JsonNode)new JsonArray(
                quests[q.Id]["type"].ToString(), q.Id, q.Collected ? "true" : "false", q.Progress.ToString(),
                q.CanCancel ? "true" : "false", "", quests[q.Id]["amount"].ToString())).ToArray());
        }

        /// <summary>
        /// Now, the end of the ranked season (seasons run back to back from 1970) and the
        /// account's next quest reset, in milliseconds.
        /// </summary>
        private JsonObject Timers(Account account)
        {
            long season = (long)TimeSpan.FromDays((double)Data("config.json")["timers"]["seasonDays"]).TotalMilliseconds;
            long now = Milliseconds(DateTime.UtcNow);
            return new JsonObject
            {
                ["current"] = now,
                ["rankReset"] = (now / season + 1) * season,
                ["questReset"] = Milliseconds(account.QuestReset)
            };
        }

        private static JsonObject Rewards(int soft)
        {
            return new JsonObject { ["resources"] = soft > 0 ? new JsonObject { ["soft"] = soft } : new JsonObject() };
        }

        /// <summary>
        /// The card templates of data/cards.json by card type; each level takes its strength from
        /// the card's list, and every level has the card's ability.
        /// </summary>
        private JsonObject CardTemplates()
        {
            var byType = new[] { new JsonArray(), new JsonArray(), new JsonArray(), new JsonArray() };
            foreach (var card in Data("cards.json").AsArray())
            {
                var template = new JsonObject
                {
                    ["cardId"] = (string)card["id"],
                    ["collectible"] = true,
                    ["name"] = (string)card["name"],
                    ["cardType"] = (int)card["type"],
                    ["kingdom"] = (int)card["kingdom"],
                    ["cardRarity"] = (string)card["rarity"],
                    ["manaCost"] = (int)card["mana"],
                    ["subTypes"] = card["sub"]?.DeepClone() ?? new JsonArray(),
                    ["movement"] = card["move"] == null ? 0 : (int)card["move"]
                };
                for (int level = 1; level <= 5; level++)
                {
                    template["level" + level] = new JsonObject
                    {
                        ["manaCostModifier"] = 0,
                        ["strength"] = card["str"] == null ? 0 : (int)card["str"][level - 1],
                        ["ability"] = (string)card["ability"] ?? "{}"
                    };
                }
                byType[(int)card["type"]].Add(template);
            }
            return new JsonObject { ["units"] = byType[0], ["heroes"] = byType[1], ["spells"] = byType[2], ["buildings"] = byType[3] };
        }

        /// <summary>
        /// Adds the resources and one copy of each card to the account and describes the change as
        /// the client reads rewards: {level, resources: {id: {spent, received, current}}, cards}.
        /// </summary>
        public JsonObject Grant(Account account, JsonObject resources, JsonArray cards)
        {
            var resourceChanges = new JsonObject();
            foreach (var pair in resources ?? new JsonObject())
            {
                int current;
                account.Resources.TryGetValue(pair.Key, out current);
                account.Resources[pair.Key] = current + (int)pair.Value;
                resourceChanges[pair.Key] = Change((int)pair.Value, current + (int)pair.Value);
            }

            var cardChanges = new JsonObject();
            foreach (var card in cards ?? new JsonArray())
            {
                int[] entry;
                if (!account.Collection.TryGetValue((string)card, out entry))
                    account.Collection[(string)card] = entry = new[] { 1, -1 };
                entry[1]++;
                cardChanges[(string)card] = Change(1, entry[1]);
            }
            account.Cards = account.Collection.Count;

            return new JsonObject
            {
                ["level"] = new JsonArray(account.Level, account.Experience, account.BaseHP),
                ["resources"] = resourceChanges,
                ["cards"] = cardChanges
            };
        }

        private static JsonObject Change(int received, int current)
        {
            return new JsonObject { ["spent"] = 0, ["received"] = received, ["current"] = current, ["hasAdUpgrade"] = false };
        }
    }
}
