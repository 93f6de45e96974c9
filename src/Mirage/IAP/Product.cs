/*
 * Builds a shop product from server config: the constructor copies ids, expiry, availability and
 * optional discount data, and Initialize assembles the reward list and subscribes to language
 * changes. Rewards holds pack rewards first, then resource rewards, then one reward per configured
 * card; CardRewards, ResourceRewards and PackRewards keep the same kinds separately so
 * LocalizeText can fill placeholders. Discount and boost state is checked against the timer
 * service's server time on every read, so IsDiscounted and IsBoosted can change without any update
 * call. Subclasses provide Purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Timers;
using Promises;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP
{
    public abstract class Product : IProduct
    {
        protected ProductConfigData data;
        protected DiscountsConfigData discountData;
        
        public List<CardReward> CardRewards { get; private set; }

        public IEnumerable<ResourceReward> ResourceRewards { get; private set; }

        public List<FakePackReward> PackRewards { get; private set; }
        
        private readonly ServiceReference<ILocalizationService> localization = ServiceLocator.Service<ILocalizationService>.Reference;

        private readonly ServiceReference<TimerService> timerService = ServiceLocator.Service<TimerService>.Reference;

        private int id;

        private DiscountType discountType;
        
        private DateTime discountStart;

        private DateTime discountEnd;
        
        public int Id
        {
            get { return id; }
        }

        public string AppleProductId { get; private set; }
        
        public string ProductId { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        public List<Reward> Rewards { get; private set; }

        public bool Limited { get; private set; }

        public DateTime Expiration { get; private set; }

        public bool IsDeck { get; private set; }

        //Discount data
        private bool isDiscountActive
        {
            // Returns false when both bounds are still the DateTime default, which is the case
            // when no discount data was passed. Otherwise the current server time must lie
            // strictly between the start and the end, each first passed through ToLocalTime.
            get
            {
                if (discountStart == default(DateTime) && discountEnd == default(DateTime))
                {
                    return false;
                }

                DateTime timeNow = timerService.Reference.CurrentServerTime;
                DateTime localIsDiscountActiveStart = timerService.Reference.ToLocalTime(discountStart);
                DateTime localIsDiscountActiveEnd = timerService.Reference.ToLocalTime(discountEnd);

                return timeNow > localIsDiscountActiveStart && timeNow < localIsDiscountActiveEnd;
            }
        }
        
        public bool IsDiscounted
        {
            get { return isDiscountActive && discountType == DiscountType.Discount; }
        }

        public string DiscountLabel { get; private set; }
        
        public int DiscountedAmount { get; private set; }

        public bool IsBoosted
        {
            get { return isDiscountActive && discountType == DiscountType.Boost;  }
        }
        
        public string BoostLabel { get;  private set; }
        
        public int BoostedAmount { get; private set; }

        public ProductType ProductType { get; private set; }
        public ShopCategory Category { get; private set; }

        /// <summary>
        /// Discount fields are filled only when discountData is given, and one label and one amount
        /// serve both discount and boost; which one is reported depends on discountType.
        /// </summary>
        public Product(string productId, ProductConfigData data, DiscountsConfigData discountData = null)
        {
            this.data = data;
            this.discountData = discountData;

            IsDeck = data.isDeck;

            AppleProductId = data.itunes;
            ProductId = productId;
            Expiration = data.ttl.FromUnixTimestamp();
            // Any availability type other than Default marks the product as limited.
            Limited = data.at != AvailabilityType.Default;

            //Discount data
            if (discountData != null)
            {
                discountType = discountData.type;
                discountStart = discountData.start.FromUnixTimestamp();
                discountEnd = discountData.end.FromUnixTimestamp();

                DiscountLabel = discountData.label;
                DiscountedAmount = discountData.amount;

                BoostLabel = discountData.label;
                BoostedAmount = discountData.amount;
            }
        }

        /// <summary>
        /// Has to run before Title, Description or Rewards are read, since all three are set here
        /// and not in the constructor.
        /// </summary>
        public void Initialize(int id)
        {
            this.id = id;

            this.Rewards = new List<Reward>();

            // Each chest entry becomes both a FakePackReward for display and a PackReward for
            // Rewards whose card and fusion stone lists are empty and whose amount is the chest's
            // cardsAmount.
            PackRewards = data.rewards.chests.Select((kvp) => new FakePackReward(kvp.Value)).ToList();
            this.Rewards.AddRange(
                data.rewards.chests.Select(
                    (kvp) => new PackReward(kvp.Key, new List<CardReward>(), new List<FusionStoneReward>(), kvp.Value.cardsAmount, false))
            );

            // ResourceRewards is a deferred query, so every enumeration builds new ResourceReward
            // objects; the ones added to Rewards come from a separate ToList.
            ResourceRewards = data.rewards.resources.Select((kvp) => new ResourceReward(kvp.Key, kvp.Value, false));
            this.Rewards.AddRange(ResourceRewards.ToList().Cast<Reward>());

            CardRewards = new List<CardReward>();
            for (int i = 0; i < data.rewards.cards.Length; i++)
            {
                CardRewards.Add(new CardReward( data.rewards.cards[i], 1, false));
            }
            // Card rewards are kept in CardRewards and also added to Rewards.
            this.Rewards.AddRange(CardRewards.Cast<Reward>());

            // The handler is subscribed before the first manual call, so later language changes
            // refresh Title and Description again.
            localization.Reference.OnLanguageChangeEvent += LocalizeText;

            LocalizeText(localization.Reference);

            Category = data.category;
            ProductType = data.consumption;
        }

        public abstract IPromise Purchase();

        private void LocalizeText(ILocalizationService localization)
        {
            // With no rewards only Description is set, and Title keeps whatever value it already
            // had.
            if (this.Rewards.Count == 0)
            {
                Description =  localization.GetString("PRODUCT-DESCRIPTION-" + ProductId.ToUpper());
                return;
            }
            
            // The number shown in the title is the boosted amount while a boost is active,
            // otherwise the amount of the first reward, which is a pack reward whenever the config
            // lists any chests.
            int rewardAmount = IsBoosted ? BoostedAmount : Rewards[0].Amount;

            Title = localization.GetString("PRODUCT-" + ProductId.ToUpper());
            if (Rewards.Count > 0 && Title.Contains("{0}"))
            {
                Title = string.Format(Title, localization.LocalizeNumber(rewardAmount));
            }

            Description = localization.GetString("PRODUCT-DESCRIPTION-" + ProductId.ToUpper());
            // Each pass handles the first {key} placeholder; Replace swaps every copy of it for a
            // number, so the loop moves on to the next key.
            while (Description.Contains("{"))
            {
                int i1 = Description.IndexOf('{');
                int i2 = Description.IndexOf('}');
                // A missing '}' or a '}' placed before the first '{' makes this negative; the
                // whole description is then replaced and the loop stops.
                if (i2 - i1 - 1 < 0)
                {
                    Description = "INVALID STR";
                    return;
                }

                string key = Description.Substring(i1 + 1, i2 - i1 - 1);

                int amount = 0;
                // Keys are compared against lowercased resource ids without being lowercased
                // themselves, so placeholders must be written in lowercase to match.
                var rrs = ResourceRewards.Where((rr) => rr.Resource.Id.ToLower() == key).ToList();
                for (int i = 0; i < rrs.Count; i++)
                {
                    amount += rrs[i].Amount;
                }

                // The key "cards" counts every card: each pack's Amount plus one per card reward.
                // For example one pack of 5 and two card rewards turn "{cards}" into 7.
                for (int i = 0; i < PackRewards.Count; i++)
                {
                    switch (key)
                    {
                        case "cards":
                            amount += PackRewards[i].Amount;
                            break;
                    }
                }

                for (int i = 0; i < CardRewards.Count; i++)
                {
                    switch (key)
                    {
                        case "cards":
                            amount += 1;
                            break;
                        default:
                            // Any other key counts the card rewards whose lowercased rarity name
                            // equals it, added to any resource amount already found.
                            if (key == CardRewards[i].CardTemplate.Rarity.ToString().ToLower())
                            {
                                amount += 1;
                            }
                            break;
                    }
                }

                Description = Description.Replace(string.Format("{0}{1}{2}", "{", key, "}" ), amount.ToString());
            }
        }
        
        /// <summary>
        /// Only Expiration is taken from the incoming product; every other value stays as built.
        /// </summary>
        public void Update(IProduct product)
        {
            Expiration = product.Expiration;
        }
    }
}
