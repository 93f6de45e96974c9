/*
 * Defines a purchasable daily offer that is bought by a server round trip instead of a store
 * payment. Purchase registers a network error handler, starts a five-second timeout and adds a
 * callback on the ReceiveCardItemListener before asking the multiplayer service to buy the offer
 * at offerIndex. Whichever of the three outcomes comes first unhooks the other handlers and
 * settles the promise; only the success path also reports an economy transaction to analytics.
 * Subclasses supply OfferType, may set Title, and can add setup through OnInitialize, which runs
 * inside Initialize after the id is stored.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Shop;
using Pelsara.Obbetro;
using Promises;

namespace Pelsara.Mirage.IAP
{
    public abstract class DailyOffer : IProduct, IComparable
    {
        public abstract DailyOfferType OfferType { get; }

        /// <summary>
        /// Resolved through the service locator each time Reference is read, so the service has to
        /// be registered by the time Purchase runs.
        /// </summary>
        private readonly ServiceReference<MultiplayerService> multiplayerService;

        /// <summary>
        /// Position of the offer as the server knows it; it is the value sent when buying and the
        /// only key CompareTo sorts by.
        /// </summary>
        private readonly int offerIndex;

        private int id;

        public int Id
        {
            get { return id; }
        }

        public string ProductId { get; private set; }

        public string Resource { get; private set; }

        public int Cost { get; private set; }

        public System.Collections.Generic.List<Reward> Rewards { get; private set; }

        /// <summary>
        /// Daily offers report fixed values here: never limited, no expiration, and discount and
        /// boost are always off with empty labels and zero amounts.
        /// </summary>
        public bool Limited
        {
            get { return false; }
        }

        public DateTime Expiration
        {
            get { return default(DateTime); }
        }

        public bool MaxReached { get; private set; }

        public bool IsDiscounted
        {
            get { return false; }
        }

        public string DiscountLabel
        {
            get { return ""; }
        }

        public int DiscountedAmount
        {
            get { return 0; }
        }

        public bool IsBoosted
        {
            get { return false; }
        }

        public string BoostLabel
        {
            get { return ""; }
        }

        public int BoostedAmount
        {
            get { return 0; }
        }

        public string Title { get; protected set; }

        public string Description { get; private set; }

        public UnityEngine.Purchasing.ProductType ProductType
        {
            get { return UnityEngine.Purchasing.ProductType.Consumable; }
        }

        public ShopCategory Category
        {
            get { return ShopCategory.Packs; }
        }

        public bool IsDeck { get; private set; }

        /// <summary>
        /// Rewards, Description and IsDeck are never set here, so they keep their defaults unless
        /// other code sets them.
        /// </summary>
        public DailyOffer(int offerIndex, string productId, int cost, string resource, bool maxReached)
        {
            this.offerIndex = offerIndex;
            this.ProductId = productId;
            this.Cost = cost;
            this.Resource = resource;
            this.MaxReached = maxReached;
        }
        
        /// <summary>
        /// Subclasses that override OnInitialize can rely on Id already holding the new value.
        /// </summary>
        public void Initialize(int id)
        {
            this.id = id;

            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Incoming product data is ignored; a daily offer keeps the values it was built with.
        /// </summary>
        public void Update(IProduct product)
        {
        }

        public IPromise Purchase()
        {
            Promise ret = new Promise();

            Routine timeoutRoutine = null;

            // The handlers are declared as null first so each lambda can refer to itself and to
            // the others when unsubscribing.
            Action<UserDataUpdate> receiveCardOfferBoughtCallback = null;
            Action<int, string> networkErrorCallback = null;

            // Success path: the error handler and the timeout are stopped before the promise
            // resolves, so a late error or timeout cannot reject a promise that has already
            // resolved.
            receiveCardOfferBoughtCallback = (userDataUpdate) =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();

                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);

                // Copies every resource change into a new dictionary and wraps it in a fresh
                // UserDataUpdate, which is what the analytics call receives.
                System.Collections.Generic.Dictionary<string, DataUpdate> resourceChanges = new System.Collections.Generic.Dictionary<string, DataUpdate>();
                userDataUpdate.ForEachResourceChange((resourceId, dataUpdate) => resourceChanges[resourceId] = dataUpdate);
                UserDataUpdate newResourceChanges = new UserDataUpdate(resourceChanges);
                
                // The transaction name is the OfferType text followed by " Offer", tagged with the
                // product id and the "Store" source.
                ServiceLocator.Service<IAnalyticsService>.Instance.EconomyTransaction(OfferType.ToString() + " Offer", ProductId, "Store", newResourceChanges);

                ret.Resolve();
            };

            // Network error path: stops the timeout and rejects with the server's code and
            // message; the item callback is removed after the rejection.
            networkErrorCallback = (errorCode, errorMessage) =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
                timeoutRoutine.Stop();

                ret.Reject(new NetworkErrorException(errorCode, errorMessage));

                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);
            };

            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;

            // The timeout handler does not stop the routine, since it is the routine firing; it
            // unhooks the error handler and the item callback and rejects with TimeoutException.
            timeoutRoutine = Routine.WaitForSeconds(5f, () =>
            {
                ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;

                ret.Reject(new TimeoutException());

                multiplayerService.Reference.GetListener<ReceiveCardItemListener>().RemoveCallback(receiveCardOfferBoughtCallback);
            });

            // The callback is added before the buy request goes out, so a reply that arrives
            // quickly is still caught.
            multiplayerService.Reference.GetListener<ReceiveCardItemListener>().AddCallback(receiveCardOfferBoughtCallback);

            multiplayerService.Reference.SendBuyCardOffer(offerIndex);
            
            return ret;
        }

        /// <summary>
        /// Sorts offers by ascending offerIndex; for example index 1 comes before index 3.
        /// </summary>
        public int CompareTo(object arg)
        {
            DailyOffer compared = arg as DailyOffer;

            // A null or non-DailyOffer argument compares as equal rather than throwing.
            if (compared == null)
            {
                return 0;
            }

            return offerIndex.CompareTo(compared.offerIndex);
        }
    }
}
