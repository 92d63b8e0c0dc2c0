/*
 * Distributor kinds; Global is 0, so it is the default value.
 */
namespace Bingo.ReferenceData
{
    public enum DistributorType
    {
        Global,
        CollectionEvent
    }
}
