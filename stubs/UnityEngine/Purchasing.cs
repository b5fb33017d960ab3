// Stand-in for Unity IAP (the billing service): products come from a small catalogue, and the
// store answers every purchase unpaid (PaymentDeclined) unless a test sets storePays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        /// <summary>
        /// Always the same as id here; in Unity IAP a store-specific id may differ from it.
        /// </summary>
        public string storeSpecificId { get { return id; } }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The stand-in's own switch: false, the store declines every payment; only a test sets it.
        public static bool storePays;

        // The stand-in's own small catalogue: the price of each kind of product.
        static readonly Dictionary<ProductType, string> catalogue = new Dictionary<ProductType, string>
        {
            { ProductType.Consumable, "$0.99" }, { ProductType.NonConsumable, "$1.99" }, { ProductType.Subscription, "$4.99" },
        };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition d in builder.definitions)
                store.products.all.Add(new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = catalogue[d.type] }, availableToPurchase = true });
            // OnInitialized is called at once, before Initialize returns, whereas Unity IAP
            // answers later and asynchronously; OnInitializeFailed is never called here.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                // The result of ProcessPurchase is dropped, so Pending has no effect here; in
                // Unity IAP a pending purchase stays open and is delivered again until it is
                // confirmed.
                if (storePays) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            // No purchase was ever paid here, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
