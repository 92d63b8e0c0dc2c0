/*
 * Dropdown marker attributes for fields, built on one abstract base: one variant records an enum
 * type and another records a name string.
 */
using System;

namespace Velrilix.Library.ReferenceData
{
    /// <summary>
    /// AttributeUsageAttribute is inherited, so the derived dropdown attributes are limited to
    /// fields too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class DropdownAttribute : Attribute
    {
        protected DropdownAttribute() { }
    }

    public class EnumDropdownAttribute : DropdownAttribute
    {
        public Type enumType;

        public EnumDropdownAttribute(Type _enumType)
        {
            enumType = _enumType;
        }
    }

    public class DropdownNameAttribute : DropdownAttribute
    {
        public string name;

        public DropdownNameAttribute(string _name)
        {
            name = _name;
        }
    }

}
