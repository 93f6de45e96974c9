// Game server stand-in: the account's campaign progress and a won stage opening the next.
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// Campaign progress: the account keeps a progress a stage (0 locked, 1 available, 2
    /// completed), sent in the startup data; a won stage is completed and opens the next stage of
    /// its group.
    /// </summary>
    public partial class GameServer
    {
        private const int STAGE_LOCKED = 0, STAGE_AVAILABLE = 1, STAGE_COMPLETED = 2;

        /// <summary>
        /// The stage's opponent names the stand-in player of a campaign match; other matches have
        /// the plain stand-in.
        /// </summary>
        private string OpponentName(Match match)
        {
            return (string)Stage(match.StageId)?["opponent"] ?? "cpu";
        }

        /// <summary>
        /// A won stage: its reward (the first time's, or the repeat reward once completed) is added
        /// to the match's resources, the stage is completed and the next stage of its group, if
        /// locked, becomes available.
        /// </summary>
        private void CompleteStage(Account account, string stageId, JsonObject resources)
        {
            var stage = Stage(stageId);
            if (stage == null)
                return;
            bool completed = (int?)account.Campaign[stageId] == STAGE_COMPLETED;
            foreach (var pair in stage[completed ? "rewardsRepeat" : "rewardsFirstTime"]["resources"].AsObject())
                resources[pair.Key] = ((int?)resources[pair.Key] ?? 0) + (int)pair.Value;
            account.Campaign[stageId] = STAGE_COMPLETED;

            var group = Data("config.json")["campaign"]["stages"].AsArray().Where(s => (string)s["group"] == (string)stage["group"]).Select(s => (string)s["id"]).ToList();
            int next = group.IndexOf(stageId) + 1;
            if (next < group.Count && ((int?)account.Campaign[group[next]] ?? STAGE_LOCKED) == STAGE_LOCKED)
                account.Campaign[group[next]] = STAGE_AVAILABLE;
        }

        private JsonNode Stage(string stageId)
        {
            return Data("config.json")["campaign"]["stages"].AsArray().FirstOrDefault(s => (string)s["id"] == stageId);
        }
    }
}
