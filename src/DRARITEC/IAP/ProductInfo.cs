/*
 * What the game tells the purchase manager about one product: its store id and its kind.
 */
namespace DRARITEC.IAP
{
    public class ProductInfo
    {
        public ProductInfo(string id, ProductType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; private set; }

        public ProductType Type { get; private set; }
    }
}
