/*
 * A reward for a trophy-count change that carries no visuals and reports itself as the Rank
 * display type.
 */
namespace Pelsara.Mirage.Rewards
{
    using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
    using UnityEngine;

    public class RankReward: Reward
    {
        public override RewardDisplay.RewardType RewardType
        {
            get
            {
                return RewardDisplay.RewardType.Rank;
            }
        }

        public int OldTrophyCount { get; private set; }

        public int NewTrophyCount { get; private set; }

        /// <summary>
        /// The base amount is the trophy delta. For example, 10 old and 15 new trophies give 5. A
        /// drop from 15 to 10 gives -5.
        /// </summary>
        public RankReward(int oldTrophyCount, int newTrophyCount) : base(newTrophyCount - oldTrophyCount,false)
        {
            OldTrophyCount = oldTrophyCount;
            NewTrophyCount = newTrophyCount;
           
        }

        /// <summary>
        /// Rank rewards have no prefab, so callers get null here.
        /// </summary>
        public override GameObject GetVisuals()
        {
            return null;
        }
    }
}
