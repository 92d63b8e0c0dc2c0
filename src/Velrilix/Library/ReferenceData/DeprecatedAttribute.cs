using System;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// Marks a field kept only for older data, with what to use instead.
    /// </summary>
    public class DeprecatedAttribute : Attribute
    {
        public string message;

        public DeprecatedAttribute(string _message)
        {
            message = _message;
        }
    }
}
