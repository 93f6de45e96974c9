/*
 * Reward for a card pack: a pack id, its card and fusion-stone contents (kept and exposed as the
 * same list objects passed in), an amount and an optional ad upgrade.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class PackReward : Reward
    {
        private string packId;
        private List<CardReward> content;
        private List<FusionStoneReward> fusionstoneCards;

		public string PackId { get { return packId; } }
        public List<CardReward> Content { get { return content; } }
        public List<FusionStoneReward> FusionstoneCards { get { return fusionstoneCards; } }

        public override RewardType RewardType { get { return RewardType.CardPack; } }

        public PackReward(string packId, List<CardReward> content, List<FusionStoneReward> fusionCards, int amount, bool hasAdUpgrade = false) : base(amount, hasAdUpgrade)
        {
            this.packId = packId;
            this.content = content;
            this.fusionstoneCards = fusionCards;
        }

		public override GameObject GetVisuals()
		{
            // Looks up a prefab at TEMP_PackVisuals/ followed by the pack id, in any Resources
            // folder.
            var prefab = UnityEngine.Resources.Load<GameObject>(string.Format("TEMP_PackVisuals/{0}", packId));

            // Pack ids without their own prefab fall back to the basic-pack prefab.
            if (prefab == null)
            {
                prefab = UnityEngine.Resources.Load<GameObject>(string.Format("TEMP_PackVisuals/{0}", "basic-pack"));
            }

            // Each call creates a new scene instance; ReleaseVisuals here only calls the empty
            // base method, so destroying the instance is left to the caller.
            return UnityEngine.Object.Instantiate(
                prefab
                );
		}

        public override void ReleaseVisuals()
        {
            base.ReleaseVisuals();
        }
    }
}
