/*
 * Reward granting an amount of fusion stones of one rarity, parsed from a lowercase string, with
 * no ad upgrade and null visuals.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class FusionStoneReward : Reward
    {
        private Rarity rarity;
		public override RewardType RewardType { get { return RewardType.Card; } }
		public Rarity Rarity { get { return rarity; } }

        public FusionStoneReward(string rarity, int amount) : base(amount, false)
        {
			// Matching is exact and case-sensitive; any other string leaves rarity at the Rarity
			// enum's default value.
			switch (rarity)
			{
				case "common":
					this.rarity = Rarity.Common;
					break;
				case "rare":
					this.rarity = Rarity.Rare;
					break;
				case "epic":
					this.rarity = Rarity.Epic;
					break;
				case "legendary":
					this.rarity = Rarity.Legendary;
					break;
			}
        }

		public override GameObject GetVisuals()
		{
			return null;
		}

        public override void ReleaseVisuals()
        {
        }
    }
}
