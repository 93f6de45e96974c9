/*
 * Pairs a bracket number and its minimum trophy count with a RewardConfigData.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class LeagueRewardData
    {
        public int bracket;
        public int minTrophy;
        public RewardConfigData rewards;

        public LeagueRewardData()
        {
        }
    }
}
