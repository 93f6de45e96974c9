// Stands in for Unity IAP's billing: initialises, lists the configured products, answers every purchase unpaid unless a test pays.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;

        /// <summary>Whether the store still holds a paid purchase of this product unconfirmed.</summary>
        public bool Pending { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void ContinuePromotionalPurchases();
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        internal readonly UnityPurchasing.Store store = new UnityPurchasing.Store();

        /// <summary>
        /// The modules are ignored; in Unity IAP they supply the store implementation that gets
        /// configured and initialised.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] modules)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            // Every configuration type is answered with this builder's one Store object, which
            // Initialize later makes the controller.
            return (T)(object)store;
        }
    }

    /// <summary>
    /// The billing stand-in. Initialising lists each configured product at the price "$0.99" on
    /// the next frame. A purchase is answered on the next frame: unpaid (PaymentDeclined), unless
    /// a test has called <see cref="PayNext"/>, in which case it is paid and handed to
    /// ProcessPurchase with a receipt; a Pending result keeps it until ConfirmPendingPurchase.
    /// </summary>
    public static class UnityPurchasing
    {
        private static readonly Queue<Action> answers = new Queue<Action>();
        private static int paying;
        private static int transactions;

        static UnityPurchasing()
        {
            PlayerLoop.AfterUpdate += () =>
            {
                for (int n = answers.Count; n > 0; n--)
                {
                    answers.Dequeue()();
                }
            };
            PlayerLoop.OnReset += () =>
            {
                answers.Clear();
                paying = 0;
                Controller = null;
            };
        }

        /// <summary>The last store initialised (a test's view of its pending purchases).</summary>
        public static IStoreController Controller { get; private set; }

        /// <summary>A test's call: the next purchase is paid.</summary>
        public static void PayNext()
        {
            paying++;
        }

        /// <summary>
        /// Initialisation here never fails, so OnInitializeFailed is never called; Unity IAP calls
        /// it when, for instance, no products are available.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = builder.store;
            store.listener = listener;
            foreach (ProductDefinition definition in builder.products)
            {
                store.products.all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = "$0.99" }, availableToPurchase = true });
            }

            Controller = store;
            answers.Enqueue(() => listener.OnInitialized(store, store));
        }

        internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IAppleConfiguration
        {
            internal IStoreListener listener;
            internal readonly ProductCollection productCollection = new ProductCollection();

            public ProductCollection products => productCollection;

            public void InitiatePurchase(Product product)
            {
                bool paid = paying > 0;
                if (paid)
                {
                    paying--;
                }

                answers.Enqueue(() =>
                {
                    if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }

                    product.receipt = "{\"Store\": \"GooglePlay\", \"TransactionID\": \"GPA." + ++transactions + "\", \"Payload\": \"{}\"}";
                    product.Pending = listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Pending;
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                product.Pending = false;
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            /// <summary>
            /// Does nothing here; Unity IAP resumes the App Store promotional purchases it held
            /// back.
            /// </summary>
            public void ContinuePromotionalPurchases()
            {
            }

            /// <summary>
            /// The callback is not kept, so it is never called; Unity IAP calls it when a
            /// promotional purchase starts from the App Store.
            /// </summary>
            public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
            {
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IStoreConfiguration
    {
    }
}
