/*
 * Purchase item availability states, and the three outcomes of a purchase attempt: succeeded,
 * failed or cancelled.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;

namespace DRARITEC.Cubes.Purchases
{
    public enum PurchaseItemStates
    {
        Purchased,
        Purchasable,
        NonPurchasable
    }

    public enum PurchaseResult
    {
        Succeeded,
        Failed,
        Cancelled
    }
}
