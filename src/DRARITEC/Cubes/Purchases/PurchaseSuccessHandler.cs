/*
 * Reacts to successful purchases by sending each configured product to a handler for its kind:
 * subscription, border or objects pack. A purchase reported before player progress is initialized
 * goes into a queue and is replayed when the progress raises its init event. A subscription also
 * replays the success handling for every other product not bought on its own, so their unlocks
 * take effect too.
 */
using DRARITEC.Cubes.Config;
using DRARITEC.Save;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Cubes.Purchases
{
    public class PurchaseSuccessHandler : SceneObject
    {
        /// <summary>
        /// Holds products bought before PlayerProgress was initialized, in the order they arrived.
        /// </summary>
        private readonly List<BaseConfigProduct> _productsToHandle = new List<BaseConfigProduct>();

        [Dependency]
        public InappController InappController { get; private set; }
        [Dependency]
        public ConfigProducts ConfigProducts { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        private void Start()
        {
            // Purchase results only arrive after Start has run and attached this handler.
            InappController.OnPurchaseProcessCompleted += OnPurchaseProcessCompleted;
        }

        /// <summary> A method called if subscription or product was purchased successfully or failed. </summary>
        /// <param name="result"> the  purchase result. </param>
        /// <param name="purchaseId"> The product id. </param>
        private void OnPurchaseProcessCompleted(PurchaseResult result, string purchaseId)
        {
            // Failed or cancelled results have no effect here.
            if (result != PurchaseResult.Succeeded)
            {
                return;
            }

            var configProduct = ConfigProducts.Products.FirstOrDefault(p => p.Id == purchaseId);
            // The null test uses the product type's bool conversion, so an unknown id is logged
            // and ignored.
            if (!configProduct)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Can't get result of purchase. Product with id '{0}' does not exist.", purchaseId);
                return;
            }

            // Models are only loaded after PlayerProgress decoded. If we don't do this, we will post pone execution of
            // this method until PlayerProgress is successfully decoded.
            if (PlayerProgress.IsInited)
            {
                HandlePurchaseSuccess(configProduct);
            }
            else
            {
                // The init handler is attached only when the first product is queued, so it runs
                // once no matter how many purchases wait.
                if (!_productsToHandle.Any())
                {
                    PlayerProgress.OnInit += HandlePostponedProducts;
                }
                _productsToHandle.Add(configProduct);
            }
        }

        /// <summary> Handles postponed purchases which are not handled due to models are not loaded yet. </summary>
        private void HandlePostponedProducts()
        {
            // Detaching first makes sure the queued products are replayed once.
            PlayerProgress.OnInit -= HandlePostponedProducts;

            foreach (var productToHandle in _productsToHandle)
            {
                HandlePurchaseSuccess(productToHandle);
            }
        }

        /// <summary> Handles the purchase success. </summary>
        /// <param name="configProduct"> The product. </param>
        private void HandlePurchaseSuccess(BaseConfigProduct configProduct)
        {
            var configProductSubscription = configProduct as ConfigProductSubscription;
            // A subscription returns early because its handling already sends every other product
            // through this method.
            if (configProductSubscription)
            {
                HandleSuccessForSubscription(configProductSubscription);
                return;
            }

            var productBorder = configProduct as IProductBorder;
            // These checks aren't exclusive, so a product that is both a border and a pack runs
            // both handlers.
            if (productBorder != null)
            {
                HandleSuccessForProductBorder(productBorder);
            }

            var productPack = configProduct as IProductObjectsPack;
            if (productPack != null)
            {
                HandleSuccessForProductPack(productPack);
            }
        }

        /// <summary>  Handles success purchase subscription. </summary>
        /// <param name="configProduct"> The product </param>
        private void HandleSuccessForSubscription(ConfigProductSubscription configProduct)
        {
            var handler = new PurchaseSuccessHandlerSubscription();
            handler.GetPurchaseResult();

            // Subscriptions are excluded here, which keeps the replay in HandlePurchaseSuccess
            // from recursing back into this method.
            var products = ConfigProducts.Products
                .Where(p => !(p is ConfigProductSubscription) && !InappController.IsProductPurchased(p.Id));

            foreach (var product in products)
            {
                HandlePurchaseSuccess(product);
            }
        }

        /// <summary> Handles success purchase product pack. </summary>
        /// <param name="configProduct"> The product. </param>
        private void HandleSuccessForProductPack(IProductObjectsPack configProduct)
        {
            var handler = new PurchaseSuccessHandlerObjectsPack(configProduct);
            handler.HandlePurchaseSuccess();
        }

        /// <summary> Handles success purchase product border. </summary>
        /// <param name="configProduct"> The product. </param>
        private void HandleSuccessForProductBorder(IProductBorder configProduct)
        {
            var handler = new PurchaseSuccessHandlerBorder(configProduct);
            handler.HandlePurchaseSuccess();
        }
    }
}
