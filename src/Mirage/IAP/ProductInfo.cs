/*
 * Holds one store product's editable data as a Unity-serialized object: platform ids, title,
 * price, description, currency code and product type. ProductTransaction is a plain holder for a
 * product, a success flag and an error message.
 */
using Promises;
using Pelsara.Framework.Core.ServiceLocator;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Serialization;

namespace Pelsara.Mirage.IAP
{
    [Serializable]
    public class ProductInfo
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the name "productId" loading into this
        /// field.
        /// </summary>
        [SerializeField, FormerlySerializedAs("productId")]
        private string iosProductId;

        [SerializeField]
        private string androidProductId;

        [SerializeField]
        private string title;

        [SerializeField]
        private string price;

        [SerializeField]
        private string description;

        [SerializeField]
        private string currencyCode;

        [SerializeField]
        private ProductType type;

        [NonSerialized]
        private readonly ServiceReference<IStoreService> storeService =
            ServiceLocator.Service<IStoreService>.Reference;

        /// <summary>
        /// Returns the iOS id; androidProductId has no public accessor.
        /// </summary>
        public string ProductId
        {
            get { return iosProductId; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Price
        {
            get { return price; }
            set { price = value; }
        }

        /// <summary>
        /// Joins the currency code and price with a space, so "USD" and "4.99" give "USD 4.99".
        /// </summary>
        public string PriceString
        {
            get { return CurrencyCode + " " + Price; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string CurrencyCode
        {
            get { return currencyCode; }
            set { currencyCode = value; }
        }

        public ProductType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Always returns an already rejected promise with NotSupportedException.
        /// </summary>
        public IPromise<ProductTransaction> Purchase()
        {
            return Promise<ProductTransaction>.Rejected(new NotSupportedException());
        }
    }

    public class ProductTransaction
    {
        public IProduct product;
        public bool success;
        public string errorMessage;
    }
}
