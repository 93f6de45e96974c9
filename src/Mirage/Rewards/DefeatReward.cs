/*
 * Reward marking a defeat under RewardType.Defeat, with amount fixed at 1, no ad upgrade and null
 * visuals.
 */
using Pelsara.Mirage.Configs.Cards;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class DefeatReward : Reward
    {
        public override RewardType RewardType { get { return RewardType.Defeat; } }

        public DefeatReward() : base(1, false) { }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
