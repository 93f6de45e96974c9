/*
 * A single-unit reward for a victory that reports the Victory display type and provides no
 * visuals.
 */
namespace Pelsara.Mirage.Rewards
{
    using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
    using UnityEngine;

    public class VictoryReward : Reward
    {
        public override RewardDisplay.RewardType RewardType
        {
            get
            {
                return RewardDisplay.RewardType.Victory;
            }
        }

        /// <summary>
        /// The amount is fixed at 1, with no ad upgrade, so each victory counts once.
        /// </summary>
        public VictoryReward() : base(1,false)
        {
        }

        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
