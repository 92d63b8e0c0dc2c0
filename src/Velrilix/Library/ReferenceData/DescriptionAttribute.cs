using System;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// A note on what a field or document means.
    /// </summary>
    public class DescriptionAttribute : Attribute
    {
        public string description;

        public DescriptionAttribute(string _description)
        {
            description = _description;
        }
    }
}
