/*
 * Holds one campaign stage's id, deck-override flag, mutable progress and two reward collections
 * built from the server data, exposing the reward that applies to the stage's current progress.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;

namespace Pelsara.Mirage.Campaign
{
    public class CampaignStage
    {
        private string id;
        private Progress progress;
        private bool overrideDeck;
        private RewardCollection firstTimeReward;
        private RewardCollection repeatReward;

        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Settable because the campaign service updates it as stages are unlocked and completed.
        /// </summary>
        public Progress Progress
        {
            get { return progress; }
            set { progress = value; }
        }

        public bool OverrideDeck
        {
            get { return overrideDeck; }
        }

        public RewardCollection FirstTimeReward
        {
            get { return firstTimeReward; }
        }

        public RewardCollection RepeatReward
        {
            get { return repeatReward; }
        }

        /// <summary>
        /// A completed stage offers its repeat reward; any other progress offers the first-time
        /// reward.
        /// </summary>
        public RewardCollection Reward
        {
            get
            {
                if (progress == Progress.Completed)
                {
                    return repeatReward;
                }

                return firstTimeReward;
            }
        }

        public CampaignStage(CampaignStageData data, Progress progress)
        {
            this.id = data.id;
            this.progress = progress;
            this.overrideDeck = data.overrideDeck;
            this.firstTimeReward = new RewardCollection(data.rewardsFirstTime);
            this.repeatReward = new RewardCollection(data.rewardsRepeat);
        }
    }
}
