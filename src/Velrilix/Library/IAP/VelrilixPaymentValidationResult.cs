/*
 * Lists payment validation outcomes as int values, from Valid (zero) to Pending (three).
 */
namespace Velrilix.Library.IAP
{
    public enum VelrilixPaymentValidationResult:int
    {
        Valid,
        Invalid,
        Unprocessed,
        Pending
    }
}
