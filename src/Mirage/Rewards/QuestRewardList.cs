/*
 * Reward grouping several QuestReward entries under RewardType.Quest, with amount fixed at 1, no
 * ad upgrade and no visuals.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class QuestRewardList : Reward
    {
        private List<QuestReward> questRewards;
        /// <summary>
        /// Read-only view over the list given to the constructor, so later edits to that list
        /// remain visible here.
        /// </summary>
        public IList<QuestReward> QuestRewards { get { return questRewards.AsReadOnly(); } }

        public override RewardType RewardType { get { return RewardType.Quest; } }

        public QuestRewardList(List<QuestReward> questRewards) : base(1, false)
        {
            this.questRewards = questRewards;
        }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
