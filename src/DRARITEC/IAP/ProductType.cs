/*
 * Product kinds: consumable, non-consumable, and subscriptions of fixed length from one week to
 * one year.
 */
using UnityEngine.Purchasing;

namespace DRARITEC.IAP
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription1Week,
        Subscription1Month,
        Subscription3Months,
        Subscription6Months,
        Subscription1Year
    }
}
