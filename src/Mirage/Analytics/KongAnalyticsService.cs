/*
 * Sends analytics through the Kongregate API. Initialize registers GetCommonProperties as the
 * SDK's common-properties callback, so those fields are collected by the SDK rather than added to
 * each event here. Base-class events go out through AddEvent. StartPurchase passes the product id,
 * quantity and offer fields to the SDK's purchase tracking, and the single-argument purchase
 * overloads forward to the two-argument versions with a null Unity product.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Campaign;
using Promises;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Data;
using Kongregate;
using Product = UnityEngine.Purchasing.Product;

namespace Pelsara.Mirage.Analytics
{
  /// <summary>
  /// An implementation class that uses Kongregate API to track game events.
  /// </summary>
  public class KongAnalyticsService : AnalyticsServiceBase
  {
    protected override void Initialize()
    {
      // Passes the method group, so the SDK calls GetCommonProperties whenever it needs the common
      // fields.
      KongregateAPI.GetAPI().Analytics.SetCommonPropsCallback(GetCommonProperties);
    }

    public void StartPurchase(StoreProduct product, int quantity)
    {
      var fields = new Dictionary<string, dynamic>
      {
        { "type", GetProductType(product) },
        { "context_of_offer", product.Category.ToString() }
      };
      LogFields(fields);
      KongregateAPI.GetAPI().Analytics.StartPurchase(product.ProductId, quantity, fields);
    }

    public void PurchaseSuccessful(StoreProduct product)
    {
      PurchaseSuccessful(product, null);
    }

    public void PurchaseSuccessful(StoreProduct storeProduct, Product unityProduct)
    {
      var fields = new Dictionary<string, dynamic>
      {
        { "type", GetProductType(storeProduct) },
        { "context_of_offer", storeProduct.Category.ToString() }
      };
    }

    public void PurchaseUnsuccessful(string reason = "")
    {
      var fields = new Dictionary<string, dynamic>
      {
        { "fail_reason", reason }
      };
      LogFields(fields);
    }
    public void PurchaseReceiptFailed(StoreProduct product)
    {
      PurchaseReceiptFailed(product, null);
    }

    public void PurchaseReceiptFailed(StoreProduct storeProduct, Product unityProduct)
    {
      var fields = new Dictionary<string, dynamic>
      {
        { "type", GetProductType(storeProduct) }
      };
      LogFields(fields);
    }

    protected override void AddEvent(string eventType, Dictionary<string, object> fields)
    {
      KongregateAPI.GetAPI().Analytics.AddEvent(eventType, fields);
    }
  }
}
