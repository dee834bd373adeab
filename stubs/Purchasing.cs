// Stand-in for Unity IAP (UnityEngine.Purchasing), a store that is not rebuilt here: written from what
// CommonCode/IAPManager.cs calls. It answers unpaid: initialisation succeeds, every purchase fails and
// a restore finds nothing. Only a test's own call to StoreStandIn.PayForTest makes it pay; then the
// purchase, and a later restore, go through the listener's ProcessPurchase. Answers come a frame later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;

        public override string ToString()
        {
            return definition.id;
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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn store = new StoreStandIn(listener, builder.products);
            Engine.Post(() => listener.OnInitialized(store, store));
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool pays;
        static readonly HashSet<string> owned = new HashSet<string>();
        readonly IStoreListener listener;
        readonly List<Product> products;

        internal StoreStandIn(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>For tests only: from now on purchases are paid.</summary>
        public static void PayForTest()
        {
            pays = true;
        }

        internal static void Reset()
        {
            pays = false;
            owned.Clear();
        }

        public void InitiatePurchase(string productId)
        {
            // An id missing from the catalog still gets a made-up product and can be bought,
            // unlike Unity IAP, which fails the purchase of an unknown product.
            Product product = products.Find(p => p.definition.id == productId) ?? new Product { definition = new ProductDefinition { id = productId } };
            Engine.Post(() =>
            {
                if (pays)
                {
                    owned.Add(productId);
                    // The returned PurchaseProcessingResult is ignored, so Pending counts as
                    // Complete, whereas Unity IAP keeps a pending purchase and delivers it again
                    // until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Post(() =>
            {
                foreach (Product product in products)
                {
                    // Any owned product is restored, consumables included, unlike an Apple
                    // restore, which returns only non-consumables and subscriptions.
                    if (owned.Contains(product.definition.id))
                    {
                        listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    }
                }
                callback(true);
            });
        }
    }
}
