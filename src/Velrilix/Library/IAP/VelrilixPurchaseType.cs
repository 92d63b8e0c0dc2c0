/*
 * Sorts purchasable products into three kinds, and Consumable is the zero default.
 */
namespace Velrilix.Library.IAP
{
    public enum VelrilixPurchaseType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
