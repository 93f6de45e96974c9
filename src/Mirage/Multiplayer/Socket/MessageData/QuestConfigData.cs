/*
 * Configures one quest: its ID, QuestType, objective string, target amount and attached rewards.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    public class QuestConfigData
    {
        public string id;
        public RewardConfigData rewards;
        public QuestType type;
        public string objective;
        public int amount;

        public QuestConfigData()
        {
        }
    }
}
