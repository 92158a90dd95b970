/*
 * Internal purchase record keeping: set up with a time source and wrapped products, it syncs state
 * and records purchases and consumptions.
 */
using System.Collections.Generic;

namespace DRARITEC.IAP
{
    delegate void QueuedPaymentsCallback();

    interface IPurchaseStorage
    {
        void Init(ITimeProvider timeProvider, IEnumerable<ProductWrapper> products);

        void SyncPurchaseState();

        void ProductPurchased(ProductWrapper product);

        void ProductConsumed(ProductWrapper product);
    }
}
