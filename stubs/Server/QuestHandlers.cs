// Game server stand-in: the quests' progress (114) and the progress a match's end makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// Quest get (114 → 314): the progress of the player's quests, in their order; and the
    /// progress a player makes, which a match's end applies.
    /// </summary>
    public partial class GameServer
    {
        /// <summary>
        /// Progress a new account's quests start with, by objective (option --quest-progress).
        /// </summary>
        public readonly Dictionary<string, int> StartingQuestProgress = new Dictionary<string, int>();

        [Handles(114)]
        private void QuestGet(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            connection.Emit(314, new JsonObject { ["quests"] = QuestProgress(account) });
        }

        /// <summary>
        /// Progress made by the player, by quest objective (e.g. a match's "win-matches": 1): each
        /// unclaimed quest of that objective moves on, up to its amount. Returns the progress of the
        /// player's quests in their order, as the match results carry it.
        /// </summary>
        public JsonArray ProgressQuests(Account account, IDictionary<string, int> progress)
        {
            var quests = Data("config.json")["quests"];
            foreach (var quest in account.Quests.Where(q => !q.Collected))
            {
                int made;
                if (progress.TryGetValue((string)quests[quest.Id]["objective"], out made))
                    quest.Progress = Math.Min(quest.Progress + made, (int)quests[quest.Id]["amount"]);
            }
            return QuestProgress(account);
        }

        private static JsonArray QuestProgress(Account account)
        {
            return new JsonArray(account.Quests.Select(q => (JsonNode)q.Progress).ToArray());
        }
    }
}
