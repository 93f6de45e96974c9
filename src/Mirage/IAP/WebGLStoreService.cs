/*
 * Handles WebGL store purchases through a JavaScript hook and prices them in KRED. DoPurchase
 * allows only one pending purchase at a time. It creates purchasePromise, shows it in a status
 * window, and listens once for the server's store item message so it can record an economy
 * transaction. It then sends the purchase as JSON through the hook. The hook's completion event
 * resolves or rejects that promise, and a rejection cancels the pending listener.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Pangaea.Client.Authentication;
using Promises;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.IAP {
	public class WebGLStoreService : StoreService {

		private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();
		private ServiceReference<MultiplayerService> multiplayer = new ServiceReference<MultiplayerService>();
		private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();

		private WebGLStoreServiceHook hook;
		private Promise purchasePromise;

		protected override string Platform {
			get {
				return "kongregate";
            }
        }

		protected override string Currency {
			get {
				return "KRED";
            }
        }

        public WebGLStoreService(WebGLStoreServiceHook hook) {
			this.hook = hook;
			// Settles the promise created by the latest DoPurchase call, passing the hook's
			// message as the rejection error.
			this.hook.OnPurchaseCompleted += (bool successfull, string message) => {
				if(successfull) purchasePromise.Resolve();
				else purchasePromise.Reject(new Exception(message));
			};
        }

		protected override void OnInitialize(ServerStartupData startupData) {
			// Registers the hook's GameObject with the page so results can be sent back to it.
			hook.Initialize();
		}

		protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData) {
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
			foreach (var key in priceData.Keys) {
				StoreProduct product = shopService.Reference.GetProduct(key) as StoreProduct;
				if(product == null) {
					Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", key);
					continue;
				}
				// For example, a price of 10 becomes "K 10". Keys that are not StoreProducts are
				// logged and skipped, and the promise resolves at once.
				product.LocalizedPrizeString = string.Format("{0} {1}", "K", priceData[key].price);
			}
			return Promise.Resolved();
		}

		protected override IPromise DoPurchase(StoreProduct product) {
			// A second call while one purchase is pending is rejected, and the current promise is
			// left as it is.
			if (purchasePromise != null && purchasePromise.CurState == PromiseState.Pending) {
				Debug.LogError("Can't do 2 purchases at the same time!");
				return Promise.Rejected(new Exception("Can't do 2 purchases at the same time!"));
			}

			purchasePromise = new Promise();
			StatusWindow.Show(purchasePromise);

			var purchase = new WebGLPurchase();
			purchase.productId = product.ProductId;
			purchase.productName = product.Title;
			purchase.uid = userData.Reference.UserData.UserID;

			Action cancelCallback;
			// cancelCallback removes this one-time listener if it is needed.
			multiplayer.Reference.ListenOnce<ReceiveStoreItemListener, ReceiveStoreItemData>(out cancelCallback).Then(receiveStoreItemData => {
				analyticsService.Reference.EconomyTransaction("IAP", product.Title, "Store", receiveStoreItemData.userDataUpdate);
			});
			hook.DoPurchase(JsonUtility.ToJson(purchase));

			// On failure the store item listener is cancelled, so no listener is left waiting
			// after a failed purchase.
			return purchasePromise.Catch(exc => {
				cancelCallback();
			});
		}

		private class WebGLPurchase {
			public string productId;
			public string productName;
			public string uid;
        }
	}
}
