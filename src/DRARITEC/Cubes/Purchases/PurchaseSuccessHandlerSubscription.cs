/*
 * Records an active subscription in player progress and, once the tutorial is done, refreshes the
 * locks on all elements and categories in the panels.
 */
using DRARITEC.Cubes.UI;
using DRARITEC.Save;
using UnityDI;

namespace DRARITEC.Cubes.Purchases
{
    public class PurchaseSuccessHandlerSubscription : DependencyObject
    {
        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }
        [Dependency]
        public PanelsController PanelsController { get; private set; }

        public void GetPurchaseResult()
        {
            // Progress is marked before the tutorial check, so the subscription is recorded even
            // during the tutorial.
            PlayerProgress.SetSubscriptionProgress();
            if (!PlayerProgress.IsTutorialComplete())
            {
                return;
            }

            if (PanelsController)
            {
                PanelsController.UpdateLockElements();
                PanelsController.UpdateLockCategores();
            }
        }
    }
}
