/*
 * Implements a store service that needs no real payment provider: purchases are completed by
 * sending a receipt built from the product id to the game server and waiting for its store item
 * reply. Price data from the server is written into each StoreProduct's price string. A purchase
 * goes DoPurchase to ProcessPurchase to VerifyReceipt to SendReceipt, and if a promise is recorded
 * for that product in pendingPurchases, the verification result is forwarded to it. SendReceipt
 * settles its promise on the first of two events: the ReceiveStoreItemListener reply or an Obbetro
 * client error.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Shop;
using Pelsara.Obbetro;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.IAP
{
    public class FakeStoreService : StoreService
    {
        private readonly ServiceReference<IAnalyticsService> analyticsService =
            ServiceLocator.Service<IAnalyticsService>.Reference;

        /// <summary>
        /// Keyed by product id; AddPendingPurchase removes each entry once its promise resolves or
        /// rejects, so only unsettled purchases stay listed.
        /// </summary>
        private Dictionary<string, Promise> pendingPurchases = new Dictionary<string, Promise>();

        protected override string Platform
        {
            get { return "steam"; }
        }

        protected override string Currency
        {
            get { return "USD"; }
        }
        
        protected override void OnInitialize(ServerStartupData startupData)
        {}

        /// <summary>
        /// Runs synchronously and returns an already resolved promise; for example a price of 4.99
        /// becomes the string "K 4.99".
        /// </summary>
        protected override IPromise ProcessPriceData(Dictionary<string, ProductData> priceData)
        {
            Debug.LogFormat("<color=#ff00ff>{0}</color>", "Processing price data...");

            foreach (string id in priceData.Keys)
            {
                // Ids the shop service does not return as a StoreProduct are logged and skipped,
                // so one bad id does not stop the other prices from being set.
                var product = shopService.Reference.GetProduct(id) as StoreProduct;
                if (product == null)
                {
                    Debug.LogErrorFormat("Received store product id for a product which is not a StoreProduct! ID: {0}", id);
                    continue;
                }
                
                product.LocalizedPrizeString = string.Format("{0} {1}", "K", priceData[id].price);
            }
            
            return Promise.Resolved();
        }

        protected override IPromise DoPurchase(StoreProduct product)
        {
            Promise promise = new Promise();
            
            ProcessPurchase(product);

            return promise;
        }

        /// <summary>
        /// The CurState checks keep the forwarded result from settling a promise that another path
        /// has already resolved or rejected; in that case it is only logged.
        /// </summary>
        void ProcessPurchase(StoreProduct product)
        {
            Promise pendingPromise;
            if (pendingPurchases.TryGetValue(product.ProductId, out pendingPromise))
            {
                Action resolveAction = () =>
                {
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
                    if (pendingPromise.CurState == PromiseState.Pending)
                    {
                        pendingPromise.Reject(exception);
                    }
                    else
                    {
                        Debug.LogErrorFormat("The promise was already {0} by some other process!", pendingPromise.CurState.ToString());
                    }
                };

                VerifyReceipt(product)
                    .Then(resolveAction)
                    .Catch(rejectAction);
            }
            //This is a new purchase which no previous promise was recorded for
            else
            {
                VerifyReceipt(product);
            }
        }

        IPromise VerifyReceipt(StoreProduct product)
        {
            // The receipt carries the lowercased product id, so "Gems_Small" is sent as
            // "gems_small".
            ReceiptData receipt = new ReceiptData(product.ProductId.ToLower());
           
            // ReceiptFailed only logs the exception; ReceiptVerified returns a resolved promise
            // and does nothing with the reply.
            return SendReceipt(receipt, product)
                .Catch((exception) => ReceiptFailed(product, exception))
                .Then((receiveStoreItemData) => ReceiptVerified(receiveStoreItemData, product));
        }

        /// <summary>
        /// A method for sending the processed receipt to the server.
        /// The promise will be resolved when the ReceiveStoreItemListener during the ReceiveStoreItem call whether the purchase was successful.
        /// The ReceiveStoreItemData is passed to the client as part of the call.
        /// </summary>
        /// <param name="receipt">The platform specific data about the purchase that needs to be securely sent back to the server</param>
        /// <returns>A promise which will be resolved when the ReceiveStoreItem call comes back from the server</returns>
        public IPromise<ReceiveStoreItemData> SendReceipt(ReceiptData receipt, StoreProduct product)
        {
            // No timeout is set, so the promise stays pending until either the listener reply or a
            // client error arrives.
            Promise<ReceiveStoreItemData> promise = new Promise<ReceiveStoreItemData>();
            
            Action<ReceiveStoreItemData> receiveStoreItemCallback = null;
            Action<int, string> networkErrorCallback = null;

            // Each handler removes both subscriptions before settling, so only the first event to
            // arrive affects the promise.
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

            // Both handlers are registered before the request is sent, so a reply that comes back
            // at once is not missed.
            ObbetroClientEventManager.ErrorEvent += networkErrorCallback;
            multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(receiveStoreItemCallback);

            multiplayerService.Reference.SendStorePurchase(receipt);

            return promise;
        }

        private IPromise ReceiptVerified(ReceiveStoreItemData receiveStoreItemData, StoreProduct product)
        {
            return Promise.Resolved();
        }

        private void ReceiptFailed(StoreProduct product, Exception exception)
        {
            Debug.Log("Sending fake purchase failed: " + exception);
        }

        /// <summary>
        /// Dictionary.Add throws if a promise for the same store id is already pending.
        /// </summary>
        private void AddPendingPurchase(Promise promise, string storeId)
        {
            pendingPurchases.Add(storeId, promise);
            promise
                .Then(() => pendingPurchases.Remove(storeId))
                .Catch((_) => pendingPurchases.Remove(storeId));
        }
    }
}
