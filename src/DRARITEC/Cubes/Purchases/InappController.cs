/*
 * Wraps the shared IAP manager for the game: it starts purchases and restores, reports their
 * outcome through OnPurchaseProcessCompleted, and drives the system fader and message windows
 * around them. Awake subscribes to the manager's events, initialises the manager with the
 * configured products if needed, and records each product's purchased state. LaunchBuy stores the
 * product being bought and turns the fader on; later the manager's success, cancel or fail event
 * clears both in NotifyPurchaseFinished. A parental check raised during a purchase opens a window,
 * and its answer either continues or cancels the pending transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using DRARITEC.IAP;
using DRARITEC.Generic;
using DRARITEC.Generic.Monads;
using UnityUi.Localization;

namespace DRARITEC.Cubes.Purchases
{
    public class InappController : SceneObject
    {
        [UnityDI.Dependency]
        public UIController UiController { get; private set; }
        [UnityDI.Dependency]
        public ConfigProducts ConfigProducts { get; private set; }
        [UnityDI.Dependency]
        public ITimeProvider TimeProvider { get; private set; }
        
        private readonly string ValidationAppId = "YOUR_VALIDATION_APP_ID";

        private IIAPManager _iapManager;
        private Dictionary<string, bool> _productsPurchaseStatuses;

        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers is allowed.
        /// </summary>
        public event Action<PurchaseResult, string> OnPurchaseProcessCompleted = (x, y) => {
        };
        public event Action OnParentalFailed = () => {
        };

        /// <summary>
        /// False before the manager finishes init and while a purchase is running; LaunchBuy and
        /// GetPriceById both depend on it.
        /// </summary>
        public bool InapManagerOk {
            get {
                if (!_iapManager.Inited)
                {
                    return false;
                }
                if (_iapManager.PurchaseInProgress)
                {
                    return false;
                }
                return true;
            }
        }

        private string _purchasingProductId;

        public override void Awake()
        {
            base.Awake();
            _iapManager = IAPManager.Instance;
            _iapManager.NeedParentalControl += ShowParental;
            _iapManager.PurchaseSucceeded += p => NotifyPurchaseFinished(PurchaseResult.Succeeded, p);
            _iapManager.PurchaseCanceled += p => NotifyPurchaseFinished(PurchaseResult.Cancelled, p);
            _iapManager.PurchaseFailed += p => NotifyPurchaseFinished(PurchaseResult.Failed, p);

            _iapManager.RestoreSucceeded += IapManagerOnRestoreSucceeded;
            _iapManager.RestoreFailed += IapManagerOnRestoreFailed;

            _iapManager.PurchaseStatusUpdated += OnPurchaseStatusUpdated;
            _iapManager.InitSucceeded += () =>
            {
                Debug.Log("IAP OK");
            };

            // Skipped when the shared manager is already initialised; otherwise the product list
            // is built from the config ids and types.
            if (!IAPManager.Instance.Inited) {
                var products =
                    ConfigProducts.Products.Select(p => new ProductInfo(p.Id, p.ProductType)).ToArray();
                _iapManager.Init(ValidationAppId, TimeProvider, products);
            }

            // Snapshot that OnPurchaseStatusUpdated uses to detect a change from false to true.
            // Dictionary.Add throws on a duplicate key, so config ids must be unique.
            _productsPurchaseStatuses = new Dictionary<string, bool>();
            
            foreach (var product in ConfigProducts.Products) {
                _productsPurchaseStatuses.Add(product.Id, IsProductPurchased(product.Id));
            }
        }
        

        public bool LaunchBuy(string id)
        {
            // Every early exit turns the fader off and returns false. Only the final path turns it
            // on, and NotifyPurchaseFinished turns it off again.
            if (!InapManagerOk) {
                UiController.SetSystemFaderActive( false );
                ShowPurchaseFailedMessageWindow();
                return false;
            }

            // Passing true makes the check open the no-internet window itself.
            if (!HasInternetConnection(true)) {
                UiController.SetSystemFaderActive( false );
                return false;
            }

            var product = _iapManager.GetProducts().FirstOrDefault(x => x.Id == id);
            if (product == null) {
                UiController.SetSystemFaderActive( false );
                Debug.LogError("StartBuyingProduct called with product than is not exist in store");
                return false;
            }
            UiController.SetSystemFaderActive( true );
            
            // Stored so that ShowParental can tell which product the parental check belongs to.
            _purchasingProductId = id;
            _iapManager.LaunchPurchase(product);

            return true;
        }

        public bool IsProductPurchased(string purchaseId) {
            var product = IAPManager.Instance.GetProducts().FirstOrDefault(p => p.Id == purchaseId);

            // An id the store does not know only logs a warning and counts as not purchased.
            if (product == null) {
                DebugLogWarning("Can't find product with id {0}", purchaseId);
            }

            return product != null && product.IsPurchased;
        }

        public void Restore() {
            // The fader shown here is hidden again by whichever restore result handler runs.
            if (CanRestore() && HasInternetConnection( true )) {
                UiController.SetSystemFaderActive( true );
                _iapManager.RestorePurchases();
            }
        }

        public string GetPriceById(string id)
        {
            var product = _iapManager.GetProducts().FirstOrDefault(p => p.Id == id);

            // An empty string means an unknown product or a manager that is not ready.
            // PurchaseHelper then shows the no-internet label instead of a price.
            if (product != null)
                return !InapManagerOk ? string.Empty : product.LocalizedPrice;
            else
                return string.Empty;
        }

        public bool HasInternetConnection( bool showMessage ) {
            // Checks only the reported reachability over a carrier data network or a local
            // network, not whether any server answers.
            var isReachable = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                              Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;

            if ( !isReachable && showMessage )
                UiController.OpenMessageWindow( Localization.Get( "MESSAGE_TITLE_NO_INTERNET" ), Localization.Get( "MESSAGE_NO_INTERNET" ) );

            return isReachable;
        }

        public bool CanRestore()
        {
            return !_iapManager.RestoreInProgress;
        }

        private void IapManagerOnRestoreFailed() {
            UiController.SetSystemFaderActive( false );
            UiController.OpenMessageWindow( Localization.Get( "RESTORE_TITLE" ), Localization.Get( "RESTORE_INAPP_ERROR" ) );
        }

        private void IapManagerOnRestoreSucceeded() {
            UiController.SetSystemFaderActive( false );
            UiController.OpenMessageWindow( Localization.Get("RESTORE_TITLE"), Localization.Get("RESTORE_INAPP_SUCCESS") );
        }

        private void OnPurchaseStatusUpdated( IProduct product ) {
            DebugLogWarning("Purchase Status Updated. Id = {0}, isPurchased = {1}", product.Id, product.IsPurchased.ToString());
            // The indexer throws for ids missing from the config snapshot. Completion is raised
            // only on a change from false to true, and that change is stored, so later updates for
            // the same product do not raise it again.
            var isOldStatusPurchased = _productsPurchaseStatuses[product.Id];
            if (!isOldStatusPurchased && product.IsPurchased) {
                _productsPurchaseStatuses[product.Id] = true;
                OnPurchaseProcessCompleted(PurchaseResult.Succeeded, product.Id);
            }
        }

        private void NotifyPurchaseFinished(PurchaseResult result, IProduct product)
        {
            DebugLogWarning("Purchase process completed with result {0} for id {1}", result.ToString(), product.Id);
           
            // The fader and the purchasing id are cleared before listeners run, so listeners see
            // no purchase pending.
            UiController.SetSystemFaderActive( false );

            _purchasingProductId = null;
            OnPurchaseProcessCompleted(result, product.Id);
            if (result == PurchaseResult.Failed)
            {
                ShowPurchaseFailedMessageWindow();
            }
        }

        private void ShowPurchaseFailedMessageWindow()
        {
            UiController.OpenMessageWindow(string.Empty, Localization.Get("PURCHASE_FAILED"));
        }
        
        private void ShowParental(bool isPromoPurchase) {
            // Picks the first configured product that is neither consumable nor non-consumable.
            // The window variant called with true is used when that product is being bought or
            // when the purchase is a promo.
            var nonPromoProduct = ConfigProducts.Products.FirstOrDefault(p =>
                p.ProductType != ProductType.NonConsumable && p.ProductType != ProductType.Consumable);

            ParentControlWindow window;
            if (_purchasingProductId == nonPromoProduct.Id || isPromoPurchase) {
                window = UiController.ShowParentControl(true);
            } else {
                window = UiController.ShowParentControl(false);
            }

            // Success resumes the paused transaction and shows the fader again while it completes;
            // failure cancels it and raises OnParentalFailed.
            window.OnSuccess += () => {
                _iapManager.ContinueTransaction();
                UiController.SetSystemFaderActive( true );
            };
            window.OnFail += () => {
                _iapManager.CancelTransaction();
                OnParentalFailed();
            };
        }

        private void DebugLogWarning(string message, params string[] args)
        {
            // Formats only when arguments are given, so a plain message containing braces is never
            // passed to string.Format.
            if (args.Any())
            {
                message = string.Format(message, args);
            }
            Debug.LogWarningFormat("[InapController] {0}", message);
        }
    }

    
}
