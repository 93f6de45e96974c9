/*
 * Keeps one Resource object per currency id: gold "soft", gems "hard" and wildcard. Initialize
 * creates them and sets their amounts from the startup data. OnRegister subscribes to the server
 * listeners whose messages carry a UserDataUpdate, and each of them funnels into OnRewardsGained.
 * That method overwrites each changed currency with the server's current total, so amounts are
 * replaced rather than added. An id outside the three is ignored at every step.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;

namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// The player's currencies. The server sends each new amount with the rewards that change
    /// it, and the amounts follow those messages.
    /// </summary>
    public class RemoteResourceService : IResourceService, IOnRegister
    {
        private ServiceReference<MultiplayerService> multiplayerService;
        /// <summary>
        /// Filled only by Initialize, so until then every lookup returns null and every amount
        /// reads 0.
        /// </summary>
        private Dictionary<string, Resource> resources = new Dictionary<string, Resource>();

        void IOnRegister.OnRegister()
        {
            var multiplayer = multiplayerService.Reference;
            multiplayer.GetListener<MatchRewardListener>().AddCallback(matchEndData => OnRewardsGained(matchEndData.UserDataUpdate, ReceiveType.Earned));
            multiplayer.GetListener<ReceivePlayerGameInfoListener>().AddCallback(OnPlayerGameInfoReceived);
            multiplayer.GetListener<QuestRewardListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<ReceiveAdRewardListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<ReceiveKongLoginRewardListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<ReceiveRewardListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<ReceiveCardsListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<ReceiveResourcesListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<CardUnlockedListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            multiplayer.GetListener<CardsConvertedListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Earned));
            // The fusion callback gets the fused card as well but passes on only the update;
            // fusing counts as Bought, while unlocking and converting count as Earned.
            multiplayer.GetListener<CardFusedListener>().AddCallback((card, update) => OnRewardsGained(update, ReceiveType.Bought));
            multiplayer.GetListener<ReceiveShopItemListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Bought));
            multiplayer.GetListener<ReceiveCardItemListener>().AddCallback(update => OnRewardsGained(update, ReceiveType.Bought));
            multiplayer.GetListener<ReceiveStoreItemListener>().AddCallback(data => OnRewardsGained(data.userDataUpdate, ReceiveType.Bought));
        }

        /// <summary>
        /// Every known currency exists, at 0 when the player has none. The objects stay the same
        /// from one start to the next, so their listeners stay attached.
        /// </summary>
        public void Initialize(ServerStartupData startupData)
        {
            // These ids are the same constants that Resource.Create switches on, so Create never
            // returns null here.
            foreach (string id in new[] { Gold.ID, Gems.ID, WildCard.ID })
            {
                if (!resources.ContainsKey(id))
                {
                    resources[id] = Resource.Create(id, 0);
                }
                // A currency missing from the startup list is set to 0. The Amount setter fires
                // OnAmountChangedEvent for each of the three currencies on every Initialize, even
                // when the value is unchanged.
                Resource received = startupData.UserResources.FirstOrDefault(r => r.Id == id);
                resources[id].Amount = received == null ? 0 : received.Amount;
            }
        }

        public Resource GetResource(string resourceId)
        {
            Resource resource;
            // The null check comes first because Dictionary.TryGetValue throws on a null key.
            return resourceId != null && resources.TryGetValue(resourceId, out resource) ? resource : null;
        }

        public TResource GetResource<TResource>() where TResource : Resource
        {
            // Matches by runtime type. Each currency has its own class, so at most one value fits;
            // before Initialize this returns null.
            return resources.Values.OfType<TResource>().FirstOrDefault();
        }

        public int GetAmount(string resourceId)
        {
            Resource resource = GetResource(resourceId);
            return resource == null ? 0 : resource.Amount;
        }

        public int GetAmount<TResource>() where TResource : Resource
        {
            Resource resource = GetResource<TResource>();
            return resource == null ? 0 : resource.Amount;
        }

        public void UpdateResource(string resourceId, int newAmount, ReceiveType transactionType)
        {
            Resource resource = GetResource(resourceId);
            // An id with no resource is dropped; no new resource is created for it.
            if (resource != null)
            {
                resource.Amount = newAmount;
            }
        }

        public void UpdateResource<TResource>(int newAmount, ReceiveType transactionType) where TResource : Resource
        {
            Resource resource = GetResource<TResource>();
            if (resource != null)
            {
                resource.Amount = newAmount;
            }
        }

        private void OnPlayerGameInfoReceived(PlayerGameInfoData data)
        {
            // Gifts are applied in list order, and each sets absolute totals, so for a currency
            // the last gift that changes it decides its amount.
            foreach (GiftedRewardData gift in data.Gifts)
            {
                OnRewardsGained(gift.Rewards, ReceiveType.Earned);
            }
        }

        private void OnRewardsGained(UserDataUpdate userDataUpdate, ReceiveType transactionType)
        {
            // Current is the new total, not a delta: if gold goes from 100 to 150, 150 is stored.
            userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) => UpdateResource(resourceId, dataUpdate.Current, transactionType));
        }
    }
}
