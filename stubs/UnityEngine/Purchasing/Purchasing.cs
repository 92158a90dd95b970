// Stand-in for Unity Purchasing (billing): answers unpaid, always
//
// UnityPurchasing.Initialize hands the listener a store that knows the configured products, each with a
// placeholder price and never a receipt. A purchase fails (PaymentDeclined) on the next frame, a restore
// finds nothing, and no promotional purchase ever arrives. Only another IStoreController given to the
// listener's OnInitialized (a test's store double) can answer otherwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        public string localizedDescription { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null, string transactionID = null)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.receipt = receipt;
            this.transactionID = transactionID;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        /// <summary>
        /// Always true in this stub; in Unity Purchasing it is false for a product the store did
        /// not offer.
        /// </summary>
        public bool availableToPurchase => true;

        public string receipt { get; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        public string transactionID { get; }
    }

    public class ProductCollection
    {
        public ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
        }

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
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

        void ContinuePromotionalPurchases();
    }

    public interface IStoreConfiguration
    {
    }

    public interface IAppleConfiguration : IStoreConfiguration
    {
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => Module;
    }

    public class ConfigurationBuilder : IAppleConfiguration
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module argument is ignored here; in Unity Purchasing it supplies the store that the
        /// builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>
        /// Casts the builder itself, so only IAppleConfiguration succeeds and any other type throws
        /// InvalidCastException; Unity returns the module's configuration for that type.
        /// </summary>
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;

        // The stand-in's store never has a promotional purchase to hand over.
        public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
        {
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized runs before Initialize returns and OnInitializeFailed is never called,
        /// whereas Unity Purchasing initializes asynchronously and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnpaidStore(listener, builder.Products);
            Debug.Log("UnityPurchasing: initialized with " + builder.Products.Count + " products (billing stand-in: unpaid)");
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The billing stand-in's store: every product is for sale and none is ever paid for.</summary>
    public class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        public UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d =>
                new Product(d, new ProductMetadata("$0.99", d.id, "", "USD", 0.99m))));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " declined (billing stand-in: unpaid)");
            NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        /// <summary>
        /// Casts the store itself, so only IAppleExtensions succeeds and any other extension type
        /// throws InvalidCastException.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("UnityPurchasing: restore found nothing (billing stand-in: unpaid)");
            NextFrame(() => callback(true));
        }

        public void ContinuePromotionalPurchases()
        {
        }

        /// <summary>
        /// The handler unsubscribes itself before calling answer, so each answer runs once, on the
        /// first Host.Updating after the call.
        /// </summary>
        private static void NextFrame(Action answer)
        {
            Action once = null;
            once = () =>
            {
                Host.Updating -= once;
                answer();
            };
            Host.Updating += once;
        }
    }
}
