/*
 * The purchase manager over Unity Purchasing. Init hands the product infos to the store and wraps
 * the products it returns; ownership comes from the purchase storage, which is synced after init,
 * after each processed purchase and after a restore. Every purchase, and a promotional purchase
 * started in the store, first waits for the parental check: NeedParentalControl(isPromo) is raised
 * and the transaction is held until ContinueTransaction or CancelTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using StoreProductType = UnityEngine.Purchasing.ProductType;

namespace DRARITEC.IAP
{
    public class IAPManager : IIAPManager, IStoreListener
    {
        private static IAPManager _instance;

        public static IIAPManager Instance
        {
            get { return _instance ?? (_instance = new IAPManager()); }
        }

        public event Action InitSucceeded = () => { };
        public event Action InitFailed = () => { };
        public event Action<IProduct> PurchaseSucceeded = p => { };
        public event Action<IProduct> PurchaseFailed = p => { };
        public event Action<IProduct> PurchaseCanceled = p => { };
        public event Action<IProduct> PurchaseStatusUpdated = p => { };
        public event Action RestoreSucceeded = () => { };
        public event Action RestoreFailed = () => { };
        public event Action<bool> NeedParentalControl = b => { };

        private readonly IPurchaseStorage _storage = new PurchaseStorage();
        private ITimeProvider _timeProvider;
        private ProductInfo[] _productInfos = new ProductInfo[0];
        private List<ProductWrapper> _products = new List<ProductWrapper>();
        private IStoreController _controller;
        private IExtensionProvider _extensions;

        private ProductWrapper _pendingProduct;
        private bool _pendingIsPromo;

        public bool Inited { get; private set; }

        public bool PurchaseInProgress { get; private set; }

        public bool RestoreInProgress { get; private set; }

        public void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos)
        {
            _timeProvider = timeProvider;
            _productInfos = productInfos;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var info in productInfos)
            {
                builder.AddProduct(info.Id, ToStoreType(info.Type));
            }
            builder.Configure<IAppleConfiguration>().SetApplePromotionalPurchaseInterceptorCallback(OnPromotionalPurchase);
            UnityPurchasing.Initialize(this, builder);
        }

        public IEnumerable<IProduct> GetProducts()
        {
            return _products.Cast<IProduct>();
        }

        public void LaunchPurchase(IProduct product)
        {
            HoldForParentalControl((ProductWrapper)product, false);
        }

        public void RestorePurchases()
        {
            RestoreInProgress = true;
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnRestoreFinished);
        }

        public void ContinueTransaction()
        {
            if (_pendingIsPromo)
            {
                _extensions.GetExtension<IAppleExtensions>().ContinuePromotionalPurchases();
            }
            else
            {
                _controller.InitiatePurchase(_pendingProduct.StoreProduct);
            }
        }

        public void CancelTransaction()
        {
            var product = _pendingProduct;
            FinishPurchase();
            PurchaseCanceled(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
            _products = _productInfos
                .Select(info => new ProductWrapper(controller.products.WithID(info.Id), info))
                .Where(p => p.StoreProduct != null)
                .ToList();
            _storage.Init(_timeProvider, _products);
            _storage.SyncPurchaseState();

            Inited = true;
            InitSucceeded();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarningFormat("[IAPManager] Init failed: {0}", error);
            InitFailed();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = FindProduct(e.purchasedProduct);
            product.StoreProduct = e.purchasedProduct;
            // A product that arrives while it is being bought gets its purchase date and finishes the
            // purchase; any other one (restored or bought earlier) is reported as a change of ownership.
            var isBought = PurchaseInProgress && product == _pendingProduct;
            if (isBought)
            {
                _storage.ProductPurchased(product);
            }
            if (product.ProductType == ProductType.Consumable)
            {
                _storage.ProductConsumed(product);
            }

            SyncAndReportChanges(isBought ? product : null);
            if (isBought)
            {
                FinishPurchase();
                PurchaseSucceeded(product);
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product storeProduct, PurchaseFailureReason reason)
        {
            Debug.LogWarningFormat("[IAPManager] Purchase of {0} failed: {1}", storeProduct.definition.id, reason);
            var product = FindProduct(storeProduct);
            FinishPurchase();
            if (reason == PurchaseFailureReason.UserCancelled)
            {
                PurchaseCanceled(product);
            }
            else
            {
                PurchaseFailed(product);
            }
        }

        private void OnPromotionalPurchase(Product storeProduct)
        {
            HoldForParentalControl(FindProduct(storeProduct), true);
        }

        private void HoldForParentalControl(ProductWrapper product, bool isPromo)
        {
            PurchaseInProgress = true;
            _pendingProduct = product;
            _pendingIsPromo = isPromo;
            NeedParentalControl(isPromo);
        }

        private void FinishPurchase()
        {
            PurchaseInProgress = false;
            _pendingProduct = null;
            _pendingIsPromo = false;
        }

        private void OnRestoreFinished(bool success)
        {
            RestoreInProgress = false;
            SyncAndReportChanges(null);
            if (success)
            {
                RestoreSucceeded();
            }
            else
            {
                RestoreFailed();
            }
        }

        private void SyncAndReportChanges(ProductWrapper bought)
        {
            var before = _products.ToDictionary(p => p, p => p.IsPurchased);
            _storage.SyncPurchaseState();
            foreach (var product in _products.Where(p => p != bought && p.IsPurchased != before[p]))
            {
                PurchaseStatusUpdated(product);
            }
        }

        private ProductWrapper FindProduct(Product storeProduct)
        {
            return _products.First(p => p.Id == storeProduct.definition.id);
        }

        private static StoreProductType ToStoreType(ProductType type)
        {
            switch (type)
            {
                case ProductType.Consumable:
                    return StoreProductType.Consumable;
                case ProductType.NonConsumable:
                    return StoreProductType.NonConsumable;
                default:
                    return StoreProductType.Subscription;
            }
        }
    }
}
