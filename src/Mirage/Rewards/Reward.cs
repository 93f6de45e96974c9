/*
 * Abstract base for rewards: holds a Unity-serialized amount and an ad-upgrade flag, and asks each
 * subtype for its RewardType and a GameObject to display.
 */
using System;

using UnityEngine;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.UI.Windows.RewardDisplay;

namespace Pelsara.Mirage.Rewards
{
    [Serializable]
    public abstract class Reward
    {
        [SerializeField]
        protected int amount;

        private bool hasAdUpgrade;

        public abstract RewardType RewardType { get; }
        public int Amount { get { return amount; } }
		public bool HasAdUpgrade { get { return hasAdUpgrade; } }
        public abstract GameObject GetVisuals();
        
        public Reward(int amount, bool hasAdUpgrade)
        {
            this.amount = amount;
            this.hasAdUpgrade = hasAdUpgrade;
        }

        public virtual void ReleaseVisuals() { }

        /// <summary>
        /// Plain subtraction: removing 3 from an amount of 2 leaves -1.
        /// </summary>
        public void RemoveAmount(int amount)
        {
            this.amount -= amount;
        }
    }
}
