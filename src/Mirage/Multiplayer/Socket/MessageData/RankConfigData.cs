/*
 * Pairs a rank number and its minimum trophy count with a RewardConfigData.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class RankConfigData
    {
        public int rank;
        public int minTrophy;
        public RewardConfigData rewards;

        public RankConfigData()
        {
        }
    }
}
