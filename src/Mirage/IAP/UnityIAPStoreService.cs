/*
 * Store service backed by Unity IAP. After the server sends price data, ProcessPriceData registers
 * every known product as a consumable and initializes Unity Purchasing. Its OnInitialized callback
 * fills two maps from store id to shop product and to Unity product. DoPurchase records a pending
 * promise per store id and starts a purchase; Unity then calls ProcessPurchase or
 * OnPurchaseFailed. Successful purchases are sent to the server for receipt verification and
 * confirmed with Unity only after the server answers. Apple promotional purchases are held until
 * the game asks for them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using UnityEngine.Purchasing.Extension;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.External;
using Pelsara.Framework.Routines;
using Pelsara.Obbetro;
using UnityProduct = UnityEngine.Purchasing.Product;

namespace Pelsara.Mirage.IAP
{
	public class UnityIAPStoreService : StoreService, IStoreListener
	{
		#region Member Variables

		private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>();

		/// <summary>
		/// Static, so the controller and extensions are shared by all instances and kept after
		/// OnInitialized.
		/// </summary>
		private static IStoreController storeController;	// The Unity Purchasing system.
		private static IExtensionProvider extensionProvider; // The store-specific Purchasing subsystems.
		
		/// <summary>
		/// Both maps are keyed by the store id taken from the price data link and are filled only
		/// in OnInitialized.
		/// </summary>
		private Dictionary<string, StoreProduct> storeProductByStoreId = new Dictionary<string, StoreProduct>();
		private Dictionary<string, UnityProduct> unityProductByStoreId = new Dictionary<string, UnityProduct>();
		
		/// <summary>
		/// Holds at most one pending promise per store id; entries are removed when the promise
		/// settles.
		/// </summary>
		private Dictionary<string, Promise> pendingPurchases = new Dictionary<string, Promise>();

		private Promise unityIapServiceInitializePromise;

		private IAppleExtensions appleExtensions;
		
		private const string platform = "google";
		public UnityIAPStoreService()
		{
		}
		#endregion
		
		#region Public API

		protected override string Platform
		{
			get { return platform; }
		}

		protected override string Currency
		{
			get { return "USD"; }
		}
		
		protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
		{
			// A pending or resolved initialization is reused instead of initializing Unity
			// Purchasing again; only a rejected one, or none, starts over.
			if (unityIapServiceInitializePromise != null && unityIapServiceInitializePromise.CurState != PromiseState.Rejected)
			{
				return unityIapServiceInitializePromise.Timeout(5, 3);
			}
			
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Fetching price data from store...");
			
			ConfigurationBuilder builder
				= ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (string productId in priceData.Keys)
			{
				StoreProduct storeProduct = shopService.Reference.GetProduct(productId) as StoreProduct;
				if (storeProduct == null)
				{
					Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", productId);
					continue;
				}
				
				// Let the store product know the product id for the backend
				storeProduct.Initialize(priceData[productId].link);
				// The link is registered as the store id, and the same id is later used to find
				// the product in the controller.
				builder.AddProduct(priceData[productId].link, ProductType.Consumable);
			}
			
			// Created before Initialize so that the listener callbacks always have a promise to
			// settle.
			unityIapServiceInitializePromise = new Promise();
			
			// Apple promotional purchases are routed to OnPromotionalPurchase, which holds them
			// until TriggerPromotionalPurchases.
			builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);
			Debug.Log("Setting Apple promotional purchase interceptor callback");
			
			UnityPurchasing.Initialize(this, builder);

			return unityIapServiceInitializePromise.Timeout(5, 2);
		}

		#endregion
				
		#region IStoreListener
		
		void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");
			
			storeController = controller;
			extensionProvider = extensions;
			appleExtensions = extensions.GetExtension<IAppleExtensions>();
			
			// Products with no store id, or whose id the store does not know, are removed from the
			// shop. Dictionary.Add throws if a store id is already present, so each id must belong
			// to one product.
			IEnumerable<StoreProduct> storeProducts = shopService.Reference.GetAllProducts().OfType<StoreProduct>();
			foreach (StoreProduct storeProduct in storeProducts)
			{
				if (storeProduct.StoreProductId == null)
				{
					Debug.LogErrorFormat("StoreID not set for {0} ID: {1}", storeProduct.Title, storeProduct.ProductId);
					shopService.Reference.RemoveProduct(storeProduct);
					continue;
				}
					
				UnityProduct product = controller.products.WithID(storeProduct.StoreProductId);
				
				if (product == null)
				{
					Debug.LogErrorFormat("StoreID not found in External Store for {0} ID: {1}", storeProduct.Title, storeProduct.ProductId);
					shopService.Reference.RemoveProduct(storeProduct);
					continue;
				}
				
				// The displayed price is replaced with the store's localized string.
				storeProduct.LocalizedPrizeString = product.metadata.localizedPriceString;

				storeProductByStoreId.Add(storeProduct.StoreProductId, storeProduct);
				unityProductByStoreId.Add(storeProduct.StoreProductId, product);
			}
			
			// Only settled while it is still pending.
			if (unityIapServiceInitializePromise.CurState == PromiseState.Pending)
			{
				unityIapServiceInitializePromise.Resolve();
			}
		}

		void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogFormat("Unity IAP initialisation failed with following error: {0}", error.ToString());
			// Clearing isReadyPromise makes the next Initialize call run the whole sequence again
			// instead of returning the failed promise.
			isReadyPromise = null;
			unityIapServiceInitializePromise.Reject(new Exception(error.ToString()));
		}
		
		protected override IPromise DoPurchase(StoreProduct product)
		{
			Promise returnPromise = new Promise();
			try
			{
				// An unknown store id throws here and is caught below, which turns it into a
				// rejected promise.
				UnityProduct unityProduct = unityProductByStoreId[product.StoreProductId];
				if (unityProduct != null && unityProduct.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", unityProduct.definition.storeSpecificId));
					// Asynchronously initiate purchase. Wait for result in:
					// ProcessPurchase(PurchaseEventArgs e) 
					// OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
					AddPendingPurchase(returnPromise, product.StoreProductId);
					// Runs only after the pending promise is recorded, so the store callbacks can
					// find it. A duplicate pending id makes that recording throw, and the catch
					// rejects without starting a purchase.
					storeController.InitiatePurchase(unityProduct);
				}
				else
				{
					string message = "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase";
					Debug.Log(message);
					returnPromise.Reject(new Exception(message));
				}
			}
			
			catch (Exception e)
			{
				returnPromise.Reject(e);
			}

			return returnPromise;
		}

		PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs args)
		{
			return ProcessPurchase(args.purchasedProduct);
		}
		
		private PurchaseProcessingResult ProcessPurchase(UnityProduct unityProduct)
		{
			StoreProduct product;
			// Looks up by definition.id, which has to equal the store id used as the map key.
			if (storeProductByStoreId.TryGetValue(unityProduct.definition.id, out product))
			{
				Promise pendingPromise;
				// A purchase with no pending promise, such as one not started through DoPurchase,
				// is still verified, but nothing waits for the outcome.
				if (pendingPurchases.TryGetValue(unityProduct.definition.id, out pendingPromise))
				{
					// If we have pending request, then the promise needs handling
					Action resolveAction = () =>
					{
						// Check that the pending request did not already have success or failure (unlikely)
						if (pendingPromise.CurState == PromiseState.Pending)
						{
							pendingPromise.Resolve();	
						}
						else
						{
							Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
						}
					};
						
					Action<Exception> rejectAction = (exception) =>
					{
						// Check that the pending request did not already have success or failure (unlikely)
						if (pendingPromise.CurState == PromiseState.Pending)
						{
							pendingPromise.Reject(exception);
						}
						else
						{
							Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
						}
					};
						
					VerifyReceipt(product, unityProduct)
						.Then(resolveAction)
						.Catch( rejectAction);
				}
				else
				{
					VerifyReceipt(product, unityProduct);
				}

				// Pending tells Unity to keep the transaction open until ConfirmPendingPurchase is
				// called in ReceiptVerified; unrecognized products are completed at once.
				return PurchaseProcessingResult.Pending;
			}
			else
			{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", unityProduct.definition.id));
				return PurchaseProcessingResult.Complete;
			}
		}

		void IStoreListener.OnPurchaseFailed(UnityProduct product, PurchaseFailureReason failureReason)
		{
			Promise pendingPromise;
			// Only settles a promise this service is waiting on; the failure is logged either way.
			if (pendingPurchases.TryGetValue(product.definition.id, out pendingPromise))
			{
				if (pendingPromise.CurState == PromiseState.Pending)
				{
					pendingPromise.Reject(new PurchaseFailureException(failureReason));
				}
				else
				{
					Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
				}
			}
			
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

		#endregion 

		#region Receipt Verification
		
		IPromise VerifyReceipt(StoreProduct storeProduct, UnityProduct unityProduct)
		{
			ReceiptData receiptData = null;
			UnityReceiptData unityReceiptData = null;
			// If the receipt JSON cannot be parsed, receiptData stays null and is sent as is.
			// Otherwise the receipt is picked by the lower-cased shop product id.
			if (JsonWrapper.FromJson(unityProduct.receipt, ref unityReceiptData))
			{
				receiptData = unityReceiptData.GetReceiptData(storeProduct.ProductId.ToLower());
			}
			
			// On success, ReceiptVerified runs and confirms the purchase with Unity; on failure,
			// ReceiptFailed only logs.
			return SendReceipt(receiptData, storeProduct)
				.Then((receiveStoreItemData) => { return ReceiptVerified(receiveStoreItemData, storeProduct); })
				.Catch((exc) => { ReceiptFailed(storeProduct, exc); });
		}
		
		IPromise<ReceiveStoreItemData> SendReceipt(ReceiptData receipt, StoreProduct product)
		{
			Promise<ReceiveStoreItemData> promise = new Promise<ReceiveStoreItemData>();

			Action<ReceiveStoreItemData> receiveStoreItemCallback = null;
			Action<int, string> networkErrorCallback = null;
			// Each handler detaches both handlers so the promise settles once. There is no timeout
			// here, so the promise waits for a reply or a network error.
			receiveStoreItemCallback = (receiveStoreItemData) =>
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);
				promise.Resolve(receiveStoreItemData);
			};
			
			networkErrorCallback = (errorCode, errorMessage) =>
			{
				ObbetroClientEventManager.ErrorEvent -= networkErrorCallback;
				multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().RemoveCallback(receiveStoreItemCallback);
				promise.Reject(new NetworkErrorException(errorCode, errorMessage));
			};

			ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
			// The listener is attached before the receipt is sent so that the reply is not missed.
			multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(receiveStoreItemCallback);
			multiplayerService.Reference.SendStorePurchase(receipt);
			
			return promise;
		}
		
		IPromise ReceiptVerified(ReceiveStoreItemData receiveStoreItemData, StoreProduct product)
		{
			UnityProduct unityProduct;
			if (unityProductByStoreId.TryGetValue(product.StoreProductId, out unityProduct))
			{
				Debug.Log("SENDING KONG ANALYTICS: PURCHASE SUCCESS");
			}
			else
			{
				Debug.LogError("COULD NOT SEND KONG ANALYTICS FOR RECEIPT SUCCESS! NO UNITY PRODUCT WITH PRODUCT ID:" + product.StoreProductId);
			}

			// The economy transaction is recorded whether or not a Unity product was found above.
			analyticsService.Reference.EconomyTransaction("IAP", product.Title, "Store", receiveStoreItemData.userDataUpdate);
			
			// Every product id the server returns is confirmed, not only the one just bought,
			// which closes Unity's pending transactions for them; ids the controller does not know
			// are skipped.
			for (int i = 0; i < receiveStoreItemData.products.Length; i++)
			{
				UnityProduct p = storeController.products.WithID(receiveStoreItemData.products[i]);
				if (p != null)
				{
					storeController.ConfirmPendingPurchase(p);
				}
			}
			return Promise.Resolved();
		}

		/// <summary>
		/// Only logs; the purchase is not confirmed with Unity, so its transaction stays pending.
		/// </summary>
		void ReceiptFailed(StoreProduct product, Exception exception)
		{
			UnityProduct unityProduct;
			if (unityProductByStoreId.TryGetValue(product.StoreProductId, out unityProduct))
			{
				Debug.Log("SENDING KONG ANALYTICS: RECEIPT FAIL");
			}
			else
			{
				Debug.LogError("COULD NOT SEND KONG ANALYTICS FOR RECEIPT FAIL! NO UNITY PRODUCT WITH PRODUCT ID:" + product.StoreProductId);
			}
		}
		#endregion
		
		/// <summary>
		/// Add a purchase which we need to track until it is resolved or rejected
		/// </summary>
		/// <param name="promise">Promise.</param>
		/// <param name="storeId">Store identifier.</param>
		private void AddPendingPurchase(Promise promise, string storeId)
		{
			// Removing the entry on either outcome frees the store id for a later purchase of the
			// same product.
			pendingPurchases.Add(storeId, promise);
			
			promise.Then(() => 
			{
				pendingPurchases.Remove(storeId);
			}).Catch((_) =>
			{
				pendingPurchases.Remove(storeId);	
			});
		}
		
		private void OnPromotionalPurchase(UnityProduct product)
		{
			Debug.Log("OnPromotionalPurchase: " + product.definition.id);
			// The purchase is held here; it continues at once only when
			// TriggerPromotionalPurchaseOnNotification was set to true.
			pendingPromotedPurchase = true;
			
			if(triggerPromotionalPurchaseOnNotification && HasPendingPromotionalPurchase)
				TriggerPromotionalPurchases();
		}
		
		private bool pendingPromotedPurchase = false;
		private bool triggerPromotionalPurchaseOnNotification = false;
		
		public override bool TriggerPromotionalPurchaseOnNotification
		{
			set { triggerPromotionalPurchaseOnNotification = value; }
		}
		
		public override bool HasPendingPromotionalPurchase
		{
			get
			{
				Debug.Log("HasPendingPromotionalPurchase = " + pendingPromotedPurchase.ToString()); 
				return pendingPromotedPurchase;
			}
		}
		
		public override void TriggerPromotionalPurchases()
		{
			Debug.Log("TriggerPromotionalPurchases?");

			// The flag is cleared before continuing; without Apple extensions it is still cleared,
			// but nothing is resumed.
			if(HasPendingPromotionalPurchase)
			{
				Debug.Log("TriggerPromotionalPurchases triggered");

				pendingPromotedPurchase = false;
				
				if(appleExtensions != null)
				{
					appleExtensions.ContinuePromotionalPurchases();
				}
			}
		}
	}
}
