/*
 * Enumerates five filter functions, valued zero to four in declaration order.
 */
namespace Velrilix.Library.Jingot
{
    public enum ABFilterFunctions
    {
        NewUserAfterDate,
        InShard,
        AppVersionGE,
        UserPredates,
        InAbTestGroup
    }
}
