/*
 * Turns a RewardConfigData into three typed lists: one ResourceReward per resources entry, one
 * CardReward per cards element and one PackReward per chests key. It is not a Reward itself, and
 * its visual hooks return null or do nothing.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    public class RewardCollection
    {
        private List<ResourceReward> resourceRewards;
        private List<CardReward> cardRewards;
        private List<PackReward> packRewards;

        public List<ResourceReward> ResourceRewards { get { return resourceRewards; } }
        public List<CardReward> CardRewards { get { return cardRewards; } }
        public List<PackReward> PackRewards { get { return packRewards; } }

        public RewardCollection(RewardConfigData data)
        {
            this.resourceRewards = new List<ResourceReward>();
            foreach (var resource in data.resources)
            {
                this.resourceRewards.Add(new ResourceReward(resource.Key, resource.Value, false));
            }

            this.cardRewards = new List<CardReward>();
            for (int i = 0; i < data.cards.Length; i++)
            {
                // Each element gets its own CardReward built with 1 and false, so a card listed
                // twice yields two entries.
                this.cardRewards.Add(new CardReward(data.cards[i], 1, false));
            }

            this.packRewards = new List<PackReward>();
            foreach (var chest in data.chests)
            {
                // Only the chest key is used, as the pack id; the value is ignored, both content
                // lists start empty and the amount is 1.
                packRewards.Add(new PackReward(chest.Key, new List<CardReward>(), new List<FusionStoneReward>(), 1, false));
            }
        }

        public virtual GameObject GetVisuals()
        {
            return null;
        }

        public virtual void ReleaseVisuals() { }
    }
}
