/*
 * Reports what the player owns by checking the configured products against the purchase
 * controller. A bought subscription counts as owning every border and pack product. Border levels
 * from owned products are added together into one expansion amount. Pack membership decides
 * whether a single item is purchased, locked or not for sale.
 */
using DRARITEC.Cubes.Config;
using System;
using System.Linq;
using UnityDI;

namespace DRARITEC.Cubes.Purchases
{
    public class PurchaseInfoProvider : DependencyObject
    {
        /// <summary>
        /// Created lazily on first access to Instance and reused after that.
        /// </summary>
        private static PurchaseInfoProvider _instance;

        public PurchaseInfoProvider()
        {
            
        }

        [Dependency]
        public InappController InappController { get; private set; }
        [Dependency]
        public ConfigProducts ConfigProducts { get; private set; }

        public static PurchaseInfoProvider Instance
        {
            get { return _instance ?? (_instance = new PurchaseInfoProvider()); }
        }

        public bool IsSubscriptionPurchased
        {
            get
            {
                var subscriptionProducts = ConfigProducts.Products.OfType<ConfigProductSubscription>();
                // Subscription state is computed again on every read, and the other members use it
                // to override checks on single products.
                return subscriptionProducts.Any(s => InappController.IsProductPurchased(s.Id));
            }
        }

        public int BorderLevelPurchased
        {
            get
            {
                var borderProducts = ConfigProducts.Products
                    .OfType<IProductBorder>()
                    .Where(p => p.BorderLevelExpanse > 0);

                // With a subscription, every border product with a positive expansion counts.
                // Otherwise only the bought ones count, so owning products with expansions 1 and 2
                // gives 3.
                return IsSubscriptionPurchased 
                    ? borderProducts.Sum(p => p.BorderLevelExpanse)
                    : borderProducts
                        .Where(pb => InappController.IsProductPurchased(((BaseConfigProduct)pb).Id))
                        .Sum(pb => pb.BorderLevelExpanse);
            }
        }

        public PurchaseItemStates GetPurchaseItemState(string itemId)
        {
            var packProducts = ConfigProducts.Products
                .OfType<ConfigProductObjectsPack>()
                .Where(p => p.ObjectIds.Contains(itemId));

            if (packProducts.Any())
            {
                // The bool-to-int cast gives 0 when any pack holding the item is bought and 1 when
                // none is, so it depends on the enum's members numbered 0 and 1.
                return IsSubscriptionPurchased
                    ? PurchaseItemStates.Purchased
                    : (PurchaseItemStates)Convert.ToInt32(!packProducts.Any(p => InappController.IsProductPurchased(p.Id)));
            }

            // An item in no pack at all can't be bought.
            return PurchaseItemStates.NonPurchasable;
        }

        public BaseConfigProduct GetProductForItem(string itemId)
        {
            // Returns the first pack containing the item, or null if none does, even when the item
            // sits in several packs.
            return ConfigProducts.Products
                .OfType<ConfigProductObjectsPack>()
                .FirstOrDefault(p => p.ObjectIds.Contains(itemId));
        }
    }
}
