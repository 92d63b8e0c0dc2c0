using System;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// Marks a field that holds the reference of a document in another depot.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EntityReferenceAttribute : Attribute
    {
        public string depot;
        public bool allowEmpty;

        public EntityReferenceAttribute(string _depot, bool _allowEmpty = false)
        {
            depot = _depot;
            allowEmpty = _allowEmpty;
        }
    }
}
