/*
 * In-app purchase front end: Init takes a validation app id, a time source and product infos, and
 * callers then list products, launch purchases or restore earlier ones. Outcomes arrive as events
 * instead of return values, and the in-progress flags show whether a purchase or a restore is
 * still running.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.IAP
{
    public interface IIAPManager
    {
        event Action InitSucceeded;

        event Action InitFailed;

        event Action<IProduct> PurchaseSucceeded;

        event Action<IProduct> PurchaseFailed;

        event Action<IProduct> PurchaseCanceled;

        event Action<IProduct> PurchaseStatusUpdated;

        event Action RestoreSucceeded;

        event Action RestoreFailed;

        event Action<bool> NeedParentalControl;

        bool Inited { get; }

        bool PurchaseInProgress { get; }

        bool RestoreInProgress { get; }

        void Init(string validationAppId, ITimeProvider timeProvider, params ProductInfo[] productInfos);

        IEnumerable<IProduct> GetProducts();

        void LaunchPurchase(IProduct product); 

        void RestorePurchases();

        void ContinueTransaction();

        void CancelTransaction();
    }
}
