/*
 * Holds four string fields for a test group; as a struct, it is copied by value.
 */
namespace Velrilix.Library.Jingot
{
    public struct ABTestGroup
    {
        public string testName;
        public string groupName;
        public string state;
        public string assignedGroup;
    }
}
