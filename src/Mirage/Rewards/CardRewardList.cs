/*
 * Reward grouping several CardReward entries under RewardType.Card, with amount fixed at 1, no ad
 * upgrade and no visuals.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class CardRewardList : Reward
    {
        private List<CardReward> cardRewards;
        /// <summary>
        /// A read-only view over the list given to the constructor, so later edits to that list
        /// still show here.
        /// </summary>
        public IList<CardReward> CardRewards { get { return cardRewards.AsReadOnly(); } }

        public override RewardType RewardType { get { return RewardType.Card; } }

        public CardRewardList(List<CardReward> cardRewards) : base(1, false)
        {
            this.cardRewards = cardRewards;
        }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
