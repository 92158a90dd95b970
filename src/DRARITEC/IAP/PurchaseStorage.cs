/*
 * Keeps the purchase dates of products in PlayerPrefs and decides ownership on sync: a product is
 * owned only while the store holds a receipt for it; a subscription also needs a recorded purchase
 * date whose subscription length has not run out by the time provider's now. Consumables are never
 * owned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace DRARITEC.IAP
{
    class PurchaseStorage : IPurchaseStorage
    {
        private const string KeyPrefix = "iap.purchase_date.";

        private ITimeProvider _timeProvider;
        private List<ProductWrapper> _products;

        public void Init(ITimeProvider timeProvider, IEnumerable<ProductWrapper> products)
        {
            _timeProvider = timeProvider;
            _products = products.ToList();
        }

        public void SyncPurchaseState()
        {
            foreach (var product in _products)
            {
                product.IsPurchased = product.StoreProduct.hasReceipt && IsInForce(product);
            }
        }

        public void ProductPurchased(ProductWrapper product)
        {
            PlayerPrefs.SetString(KeyPrefix + product.Id, _timeProvider.GetUtcNow().Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }

        public void ProductConsumed(ProductWrapper product)
        {
            PlayerPrefs.DeleteKey(KeyPrefix + product.Id);
            PlayerPrefs.Save();
        }

        private bool IsInForce(ProductWrapper product)
        {
            switch (product.ProductType)
            {
                case ProductType.Consumable:
                    return false;
                case ProductType.NonConsumable:
                    return true;
            }

            // A subscription with no recorded date (never bought on this device) counts as run out.
            if (!PlayerPrefs.HasKey(KeyPrefix + product.Id))
            {
                return false;
            }
            var purchased = new DateTime(long.Parse(PlayerPrefs.GetString(KeyPrefix + product.Id), CultureInfo.InvariantCulture), DateTimeKind.Utc);
            return AddLength(purchased, product.ProductType) > _timeProvider.GetUtcNow();
        }

        private static DateTime AddLength(DateTime date, ProductType type)
        {
            switch (type)
            {
                case ProductType.Subscription1Week:
                    return date.AddDays(7);
                case ProductType.Subscription1Month:
                    return date.AddMonths(1);
                case ProductType.Subscription3Months:
                    return date.AddMonths(3);
                case ProductType.Subscription6Months:
                    return date.AddMonths(6);
                default:
                    return date.AddYears(1);
            }
        }
    }
}
