using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Quest
{
    /// <summary>
    /// One of the player's quests: the player's state of it and its configuration. Title and
    /// Description are localization keys made from the quest's objective.
    /// </summary>
    public class QuestData
    {
        private QuestConfigData config;

        public QuestType QuestType { get; private set; }
        public int Progress { get; set; }
        public int Target { get; private set; }
        public bool Granted { get; private set; }
        public bool CanCancel { get; private set; }
        public RewardCollection Rewards { get; private set; }

        public string Title
        {
            get { return config.objective + "-title"; }
        }

        public string Description
        {
            get { return config.objective + "-description"; }
        }

        /// <summary>
        /// Without a target of its own (-1) the quest takes the configured amount.
        /// </summary>
        public QuestData(QuestUserData userData, QuestConfigData config)
        {
            this.config = config;
            QuestType = userData.QuestType;
            Progress = userData.Progress;
            Target = userData.Target >= 0 ? userData.Target : config.amount;
            Granted = userData.Collected;
            CanCancel = userData.CanCancel;
            Rewards = new RewardCollection(config.rewards);
        }
    }
}
