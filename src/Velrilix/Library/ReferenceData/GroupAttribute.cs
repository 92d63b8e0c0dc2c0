/*
 * Class-level attribute that stores the group name it is built with in a public field.
 */
using System;

namespace Velrilix.Library.ReferenceData
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupAttribute : Attribute
    {
        public string groupName;
    
        public GroupAttribute(string _groupName)
        {
            groupName = _groupName;
        }
    }
}
