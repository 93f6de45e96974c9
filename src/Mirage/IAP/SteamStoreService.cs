/*
 * Steam variant of the store service. It turns server price data into display strings on each shop
 * product, and it starts purchases by sending a Steam purchase request to the server. Only one
 * purchase may be in flight: a second call while the previous promise is still pending is rejected
 * at once. Initialization needs no Steam-specific setup.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.IAP
{
	public class SteamStoreService : StoreService
	{
		private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();
		private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();

		private StoreProduct purchasedProduct;
		private Promise purchasePromise;
		
		protected override string Platform
		{
			get { return "steam"; }
		}

		protected override string Currency
		{
			get { return "USD"; }
		}

		protected override void OnInitialize(ServerStartupData startupData)
		{
		}

		protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
		{
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
			
			foreach (string productId in priceData.Keys)
			{
				StoreProduct storeProduct = shopService.Reference.GetProduct(productId) as StoreProduct;
				if (storeProduct == null)
				{
					Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", productId);
					continue;
				}

				// Prices arrive in cents, so 499 becomes "$ 4.99"; ids that map to no StoreProduct
				// are logged and skipped above.
				storeProduct.LocalizedPrizeString = string.Format("{0} {1:N2}", "$", priceData[productId].price / 100.0f);
			}

			return Promise.Resolved();
		}

		protected override IPromise DoPurchase(StoreProduct product)
		{
			// purchasePromise is kept between calls, and only a pending one blocks a new purchase.
			if (purchasePromise != null && purchasePromise.CurState == PromiseState.Pending)
			{
				Debug.LogError("Can't do 2 purchases at the same time!");
				return Promise.Rejected(new Exception("Can't do 2 purchases at the same time!"));
			}
			
			purchasePromise = new Promise();
			StatusWindow.Show(purchasePromise, true, 0, true);
			
			purchasedProduct = product;
			
			// Listening starts before the request is sent. A Steam store error also shows a popup,
			// and any error rejects the purchase promise.
			multiplayerService.Reference.ListenOnce<SteamStoreRequestListener, bool>()
				.Then((successfull) => {})
				.Catch((exc) =>
				{
					if ((exc as NetworkErrorException).errorType == NetworkErrorType.STEAM_STORE_ERROR)
					{
						InfoPopupConfigItem.SteamPurchaseInitiationFailed.Data.Show();
					}
					
					purchasePromise.Reject(exc);
				});
			
			multiplayerService.Reference.SendSteamPurchaseRequest(product);

			return purchasePromise;
		}
	}
}
