/*
 * Names purchase states by declaration order, so Started is zero while Starting is six.
 */
namespace Velrilix.Library.IAP
{
    public enum VelrilixPurchaseResult
    {
        Started,
        Success,
        Cancelled,
        Failed,
        InProgress,
        Claimed,
        Starting,
        Error
    }
}
