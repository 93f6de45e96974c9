using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// Quest get (114 → 314): the progress of the player's quests, in their order.
    /// </summary>
    public partial class GameServer
    {
        [Handles(114)]
        private void QuestGet(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            connection.Emit(314, new JsonObject { ["quests"] = new JsonArray(account.Quests.Select(q => (JsonNode)q.Progress).ToArray()) });
        }
    }
}
