/*
 * Class-level attribute that records, through its public field, the name it is built with.
 */
using System;

namespace Velrilix.Library.ReferenceData
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UseDepotEditorAttribute : Attribute
    {
        public string m_name;

        public UseDepotEditorAttribute(string name)
        {
            m_name = name;
        }
    }
}
