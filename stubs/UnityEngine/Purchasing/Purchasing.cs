// Stand-in for Unity IAP (UnityEngine.Purchasing): the namespace the game imports; nothing in it is called yet, the billing stand-in comes with the purchase manager.
namespace UnityEngine.Purchasing
{
    public static class PurchasingStandIn
    {
    }
}
