/*
 * Holds the outcome of one finished match as read-only values: the reward update for the local
 * user, whether they won, a short reason phrase, and one PlayerData per participant.
 * MatchRewardListener builds it from a server match-result message.
 */
using Pelsara.Mirage.Quest;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchEndData
    {
        private UserDataUpdate userDataUpdate;
        private bool didWin;
        private string reason;
        private List<PlayerData> playerData;
        private List<QuestUpdate> questUpdates = new List<QuestUpdate>();

        public UserDataUpdate UserDataUpdate { get { return userDataUpdate; } }
        public bool DidWin { get { return didWin; } }
        public string Reason { get { return reason; } }
        public List<PlayerData> PlayerData { get { return playerData; } }
        /// <summary>
        /// Wraps the list with AsReadOnly, so callers can enumerate quest updates but cannot change
        /// the stored list.
        /// </summary>
        public IEnumerable<QuestUpdate> QuestUpdates { get { return questUpdates.AsReadOnly(); } }

        public MatchEndData(UserDataUpdate userDataUpdate, bool didWin, string reason, List<PlayerData> playerData)
        {
            this.userDataUpdate = userDataUpdate;
            this.didWin = didWin;
            this.reason = reason;
            this.playerData = playerData;
        }
    }
}
