using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// A currency of the player and its amount. Its icon and reward visuals are assets of the
    /// scene; without them the callers show the name and no visuals. The name is the localized
    /// string "resource-" + id, as reward lists name it.
    /// </summary>
    [Serializable]
    public abstract class Resource
    {
        [SerializeField]
        private Sprite sprite;

        [SerializeField]
        private GameObject rewardVisuals;

        private int amount;
        private ServiceReference<ILocalizationService> localization;

        public event Action<int> OnAmountChangedEvent;

        public abstract string Id { get; }

        public string Name
        {
            get { return localization.Reference.GetString("resource-" + Id); }
        }

        public int Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                OnAmountChangedEvent.Dispatch(amount);
            }
        }

        public Sprite GetSprite()
        {
            return sprite;
        }

        public GameObject GetRewardVisuals(int rewardAmount)
        {
            return rewardVisuals;
        }

        /// <summary>
        /// The resource of a server id ("soft", "hard", "wildcard"); null for another id.
        /// </summary>
        public static Resource Create(string id, int amount)
        {
            Resource resource;
            switch (id)
            {
                case Gold.ID:
                    resource = new Gold();
                    break;
                case Gems.ID:
                    resource = new Gems();
                    break;
                case WildCard.ID:
                    resource = new WildCard();
                    break;
                default:
                    return null;
            }
            resource.amount = amount;
            return resource;
        }
    }
}
