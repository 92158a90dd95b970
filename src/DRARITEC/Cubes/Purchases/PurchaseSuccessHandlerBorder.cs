/*
 * Applies a bought border product by asking the ground border manager to recompute the play area's
 * expansion. It does nothing until the tutorial is complete or when the product adds no expansion.
 */
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Save;
using UnityDI;

namespace DRARITEC.Cubes.Purchases
{
    public class PurchaseSuccessHandlerBorder : DependencyObject
    {
        private readonly IProductBorder _configProduct;

        public PurchaseSuccessHandlerBorder(IProductBorder configProduct)
        {
            _configProduct = configProduct;
        }

        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }
        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }

        public void HandlePurchaseSuccess()
        {
            // Purchases made during the tutorial change nothing on the ground here.
            if (!PlayerProgress.IsTutorialComplete())
            {
                return;
            }

            // Update expanse zone
            if (_configProduct.BorderLevelExpanse > 0 && GroundBorderManager)
            {
                GroundBorderManager.UpdateBorderLevel(false);
            }
        }
    }
}
