/*
 * Shared base for platform stores. Initialize asks the server for price data in the subclass's
 * platform and currency and passes it to ProcessPriceData, keeping the result in isReadyPromise.
 * Purchase waits on that promise before calling the subclass's DoPurchase. Initialize must
 * therefore have run before IsReady, WhenReady or Purchase are used.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Framework.Core.ServiceLocator;
using Promises;

namespace Pelsara.Mirage.IAP
{
	public abstract class StoreService : IStoreService
	{
		protected ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
		protected ServiceReference<IShopService> shopService = new ServiceReference<IShopService>();

		protected abstract string Platform { get; }
		protected abstract string Currency { get; }
		
		protected IPromise isReadyPromise;
		public bool IsReady
		{
			get
			{
				return isReadyPromise.CurState == PromiseState.Resolved;
			}
		}

		public IPromise WhenReady
		{
			get
			{
				return isReadyPromise;
			}
		}

		public IPromise Initialize(ServerStartupData startupData)
		{
			// A resolved promise is returned unchanged, and a pending one is returned without
			// restarting. Only a missing or rejected one starts a new attempt, so a failed
			// initialization can be retried.
			if (isReadyPromise != null && isReadyPromise.CurState == PromiseState.Resolved)
			{
				Debug.LogWarning("The service was already initialized.");
				return isReadyPromise;
			}
			
			if(isReadyPromise == null || isReadyPromise.CurState == PromiseState.Rejected)
			{
				OnInitialize(startupData);
				
				isReadyPromise =
					RetrievePriceData()
						.Then((priceData) => { return ProcessPriceData(priceData); })
						.Catch((exc) => { Debug.LogError(exc); });
			}

			return isReadyPromise;
		}

		protected virtual void OnInitialize(ServerStartupData startupData)
		{
		}

		private IPromise<Dictionary<string, ProductData>> RetrievePriceData()
		{
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Retrieving price data...");
			
			// Listening starts before the request is sent so that the reply cannot arrive unheard.
			IPromise<Dictionary<string, ProductData>> productDataPromise
				= multiplayerService.Reference.ListenOnce<ReceiveProductsListener, Dictionary<string, ProductData>>();
			
			multiplayerService.Reference.SendProductsRequest(Platform, Currency);

			return productDataPromise;
		}
		
		protected abstract IPromise ProcessPriceData(Dictionary<string, ProductData> priceData);

		public IPromise Purchase(StoreProduct product)
		{
			return isReadyPromise.Then(() => DoPurchase(product));
		}
		
		protected abstract IPromise DoPurchase(StoreProduct product);
		
		/// <summary>
		/// The promotional purchase members do nothing here; stores that support them override
		/// these.
		/// </summary>
		public virtual bool HasPendingPromotionalPurchase { get { return false; } }
		
		public virtual bool TriggerPromotionalPurchaseOnNotification
		{
			set
			{
			}
		}
		
		public virtual void TriggerPromotionalPurchases()
		{
		}
	}
}
