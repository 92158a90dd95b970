/*
 * Applies a bought objects pack by refreshing the lock icon of every item in the pack on the UI
 * panels. It does nothing before the tutorial is complete or when no panels controller exists.
 */
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using UnityDI;

namespace DRARITEC.Cubes.Purchases
{
    public class PurchaseSuccessHandlerObjectsPack : DependencyObject
    {
        private readonly IProductObjectsPack _configProduct;

        public PurchaseSuccessHandlerObjectsPack(IProductObjectsPack configProduct)
        {
            _configProduct = configProduct;
        }

        [Dependency]
        public PanelsController PanelsController { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        public void HandlePurchaseSuccess()
        {
            if (!PlayerProgress.IsTutorialComplete())
            {
                return;
            }

            if (PanelsController)
            {
                // Each item id in the pack is refreshed on its own, so items shared with other
                // packs update too.
                foreach (string itemId in _configProduct.ObjectIds)
                {
                    PanelsController.UpdateIconLock(itemId);
                }
            }
        }
    }
}
