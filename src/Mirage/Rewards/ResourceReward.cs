/*
 * A reward that grants an amount of a resource looked up by id through a static resource-service
 * reference. The resource is fetched once in the constructor and fetched again later only if that
 * first lookup gave null. The resource supplies a prefab for the amount, which GetVisuals
 * instantiates and ReleaseVisuals destroys. These two calls are meant to be paired.
 */
namespace Pelsara.Mirage.Rewards
{
    using Pelsara.Framework.Core.ServiceLocator;
    using Pelsara.Mirage.Resources;
    using RewardDisplay = Pelsara.Mirage.UI.Windows.RewardDisplay;
    using UnityEngine;

    public class ResourceReward: Reward
    {
        /// <summary>
        /// Static, so every ResourceReward shares one service reference.
        /// </summary>
        protected static ServiceReference<IResourceService> remoteResourceService;

        private Resource resource;

        public Resource Resource
        {
            get
            {
                // This covers a constructor lookup that returned null. The service is asked again
                // only while the field stays null.
                if (this.resource == null)
                {
                    this.resource = remoteResourceService.Reference.GetResource(this.resourceID);
                }
                return this.resource;
            }
        }

        public override RewardDisplay.RewardType RewardType
        {
            get
            {
                // This reads the cached field and not the Resource property, so it never triggers
                // a lookup. A null or unrecognised resource falls back to Gold.
                if (this.resource is Gold)
                {
                    return RewardDisplay.RewardType.Gold;
                }
                if (this.resource is Gems)
                {
                    return RewardDisplay.RewardType.Gem;
                }
                if (this.resource is WildCard)
                {
                    return RewardDisplay.RewardType.Wildcard;
                }
                return RewardDisplay.RewardType.Gold;
            }
        }

        private string resourceID;
        private GameObject rewardVisuals;

        public ResourceReward(string resourceID, int amount, bool hasAdUpgrade = false) : base( amount, hasAdUpgrade)
        {
            this.resourceID = resourceID;
            // This is an eager lookup, so RewardType can classify the reward right after
            // construction.
            this.resource = remoteResourceService.Reference.GetResource(resourceID);
        }

        public override GameObject GetVisuals()
        {
            if (this.resource == null)
            {
                this.resource = remoteResourceService.Reference.GetResource(this.resourceID);
            }

            // The amount is passed along, so the resource can choose a prefab that fits the
            // quantity.
            var visuals = this.resource.GetRewardVisuals(this.amount);

            if(visuals != null)
            {
                // When no prefab comes back, the field keeps its earlier value and that value is
                // returned, which is null on a first call.
                rewardVisuals = GameObject.Instantiate(visuals);
            }

            return rewardVisuals;
        }

        public override void ReleaseVisuals()
        {
            // This destroys only the instance made by the latest GetVisuals call.
            GameObject.Destroy(rewardVisuals);
        }
    }
}
