/*
 * One product as the game sees it: the store's product joined with the game's ProductInfo. Ownership
 * is set by the purchase storage when it syncs.
 */
using UnityEngine.Purchasing;

namespace DRARITEC.IAP
{
    class ProductWrapper : IProduct
    {
        public ProductWrapper(Product storeProduct, ProductInfo info)
        {
            StoreProduct = storeProduct;
            Info = info;
        }

        public Product StoreProduct { get; set; }

        public ProductInfo Info { get; private set; }

        public string Id { get { return Info.Id; } }

        public bool CanBePurchased { get { return StoreProduct.availableToPurchase; } }

        public bool IsPurchased { get; set; }

        public string LocalizedTitle { get { return StoreProduct.metadata.localizedTitle; } }

        public string LocalizedDescription { get { return StoreProduct.metadata.localizedDescription; } }

        public string LocalizedPrice { get { return StoreProduct.metadata.localizedPriceString; } }

        public string Currency { get { return StoreProduct.metadata.isoCurrencyCode; } }

        public float Price { get { return (float)StoreProduct.metadata.localizedPrice; } }

        public string TransactionId { get { return StoreProduct.transactionID; } }

        public ProductType ProductType { get { return Info.Type; } }
    }
}
