/*
 * ResourceReward for a ranked win, built with "soft", the given amount and true, that also records
 * bonus-star and first-win flags and reports RewardType.RankedWin.
 */
using UnityEngine;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class RankedWinReward : ResourceReward
    {
        private bool hasBonusStar;
        private bool hasFirstWin;

        public bool HasBonusStar { get { return hasBonusStar; } }
        public bool HasFirstWin { get { return hasFirstWin; } }

        public override RewardType RewardType { get { return RewardType.RankedWin; } }

        public RankedWinReward(int amount, bool hasBonusStar, bool hasFirstWin) : base("soft", amount, true)
        {
            this.hasBonusStar = hasBonusStar;
            this.hasFirstWin = hasFirstWin;
        }
    }
}
