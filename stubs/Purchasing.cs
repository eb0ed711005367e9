// Stand-in for the billing service (UnityEngine.Purchasing): products, store set-up and purchases.
// No store is behind it: a purchase answers unpaid (OnPurchaseFailed) unless a test's own call marks
// the store paid, and then ProcessPurchase runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable
    {
        Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (var store in stores) ids[store] = id; }

        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// storeIDs is ignored here: each product's store id and title are its own id and its price
        /// is zero, where Unity IAP takes these from the store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = id, type = type },
                metadata = new ProductMetadata { localizedTitle = id, isoCurrencyCode = string.Empty },
                availableToPurchase = true
            });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle;
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string transactionID;
    }

    public class ProductCollection
    {
        internal List<Product> all;

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        // Only a test's own call sets this; nothing in the game or the start does.
        internal static bool paid;
        static int transactions;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Reports success at once, inside this call; Unity IAP answers later and may call
            // OnInitializeFailed instead.
            var store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "T" + ++transactions;
                // The returned result is dropped, so Pending changes nothing; Unity IAP keeps a
                // pending purchase until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            // Nothing was ever paid to this store, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback) { callback(false); }
        }
    }
}
