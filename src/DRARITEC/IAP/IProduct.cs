/*
 * Read-only view of a store product: id, purchasability and ownership, localized store texts,
 * numeric price with currency, transaction id and product type.
 */
namespace DRARITEC.IAP
{
    public interface IProduct
    {
        string Id { get; }

        bool CanBePurchased { get; } 

        bool IsPurchased { get; }

        string LocalizedTitle { get; }

        string LocalizedDescription { get; }

        string LocalizedPrice { get; }

        string Currency { get; }

        float Price { get; }

        string TransactionId { get; }

        ProductType ProductType { get; }
    }
}
