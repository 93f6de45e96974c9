namespace Pelsara.Mirage.Shop
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pelsara.Framework.Core.ServiceLocator;
    using Pelsara.Mirage.Configs.General;
    using Pelsara.Mirage.IAP;
    using Multiplayer;
    using Timers;

    public class RemoteShopService : IShopService
    {
        private const string PREFS_SHOPOFFERS = "shownshopoffers";
        private const string PREFS_CARDS = "showncardoffers";

        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<TimerService> timerService;

        private bool initialized = false;
        private int productId;

        private Dictionary<string, IProduct> productIdToProduct;

        private DateTime serverTime;
        public DateTime ServerTime { get { return this.serverTime; } }

        #region IService implementation

        public void Initialize(ServerStartupData startupData)
        {
            if (this.initialized)
            {
                Debug.LogWarning("The service was already initialized.");
                return;
            }

            this.multiplayerService.Reference.GetListener<ReceiveUserProductsListener>().AddCallback(this.OnUserProductsReceived);

            this.productIdToProduct = new Dictionary<string, IProduct>();
            foreach (IProduct config in startupData.ShopConfig.Values)
            {
                this.productIdToProduct[config.ProductId] = config;
                config.Initialize(this.productId++);
            }

            // Remove platform specific and disabled products
            string plat = "";
            #if UNITY_ANDROID || UNITY_EDITOR
            plat = "mobile";
            #elif UNITY_WEBGL
            plat = "web";
            #endif
            string[] excludeList = GeneralConfig.GetStringFromConfig(string.Format("exclude-on-{0}", plat), "").Split(',');
            for (int i = 0; i < excludeList.Length; ++i)
            {
                if (productIdToProduct.ContainsKey(excludeList[i]))
                {
                    productIdToProduct.Remove(excludeList[i]);
                }
            }

            this.serverTime = DateTime.Now;
            this.initialized = true;
        }

        private void OnUserProductsReceived(DailyOffer[] cardOffers, IProduct[] updatedTimedOffers, string[] purchasedConsumableIds)
        {
            var cOffers = this.productIdToProduct.Values.OfType<DailyOffer>().ToArray();
            for (int i = 0; i < cOffers.Length; ++i)
            {
                this.productIdToProduct.Remove(cOffers[i].ProductId);
            }

            for (int i = 0; i < cardOffers.Length; ++i)
            {
                if (cardOffers[i] != null)
                {
                    this.productIdToProduct[cardOffers[i].ProductId] = cardOffers[i];
                    cardOffers[i].Initialize(this.productId++);
                }
            }

            for (int i = 0; i < purchasedConsumableIds.Length; ++i)
            {
                if (this.productIdToProduct.ContainsKey(purchasedConsumableIds[i]))
                {
                    this.productIdToProduct.Remove(purchasedConsumableIds[i]);
                }
            }

            var timerService = Service<TimerService>.Instance;

            for (int i = 0; i < updatedTimedOffers.Length; ++i)
            {
                var timedProduct = updatedTimedOffers[i];
                if (!purchasedConsumableIds.Contains(timedProduct.ProductId))
                {
                    if ((timedProduct.Expiration - timerService.CurrentServerTime).TotalSeconds < 10f)
                    {
                        this.productIdToProduct.Remove(timedProduct.ProductId);
                    }
                    else if (this.productIdToProduct.ContainsKey(timedProduct.ProductId))
                    {
                        this.productIdToProduct[timedProduct.ProductId].Update(timedProduct);
                    }
                }
            }
        }

        public void RemoveProduct(IProduct product)
        {
            this.productIdToProduct.Remove(product.ProductId);
        }

        public IProduct GetProduct(string productId)
        {
            IProduct product = null;
            this.productIdToProduct.TryGetValue(productId, out product);

            return product;
        }

        public List<IProduct> GetAllProducts()
        {
            List<IProduct> products = this.productIdToProduct.Values.ToList();
            products.Sort((IProduct p1, IProduct p2) =>
            {
                return p1.Id - p2.Id;
            });
            return products;
        }

        public List<T> GetAllProducts<T>() where T : IProduct
        {
            List<T> products = this.productIdToProduct.Values.OfType<T>().ToList();
            products.Sort((T p1, T p2) =>
            {
                return p1.Id - p2.Id;
            });
            return products;
        }

        public void BuyShopItem(string packageId)
        {
            this.multiplayerService.Reference.SendBuyShopItem(packageId);
        }

        private string GetOfferString()
        {
            string offerString = "";

            List<IProduct> products = GetAllProducts();
            for (int i = 0; i < products.Count; ++i)
            {
                if (products[i].Expiration >= this.timerService.Reference.CurrentServerTime)
                {
                    offerString = offerString + products[i].ProductId + products[i].Expiration.ToShortDateString();
                }
            }

            return offerString;
        }

        private string GetCardsString()
        {
            string offerString = "";

            List<DailyOffer> cards = this.GetAllProducts<DailyOffer>();
            cards.Sort();

            for (int i = 0; i < cards.Count; ++i)
            {
                offerString += cards[i].ProductId;
            }

            return offerString;
        }

        public bool HasNewOffers()
        {
            return this.HasNewCardOffersAvailable() || this.HasNewTimedProductsAvailable();
        }

        public bool HasNewTimedProductsAvailable()
        {
            string playerPrefsOffersString = PlayerPrefs.GetString(PREFS_SHOPOFFERS, "");
            string currentOffersString = GetOfferString();

            if (string.IsNullOrEmpty(currentOffersString))
            {
                return false;
            }

            return playerPrefsOffersString != currentOffersString;
        }

        public bool HasNewCardOffersAvailable()
        {
            string playerPrefsOffersString = PlayerPrefs.GetString(PREFS_CARDS, "");
            string currentOffersString = GetCardsString();

            if (string.IsNullOrEmpty(currentOffersString))
            {
                return false;
            }

            return playerPrefsOffersString != currentOffersString;
        }

        public void UpdateTimedProductsSeen()
        {
            PlayerPrefs.SetString(PREFS_SHOPOFFERS, this.GetOfferString());
        }

        public void UpdateCardOffersSeen()
        {
            PlayerPrefs.SetString(PREFS_CARDS, this.GetCardsString());
        }

        #endregion
    }
}
