/*
 * Field validation attributes built on an abstract base that is limited to fields.
 */
using System;

namespace Velrilix.Library.ReferenceData
{
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class ValidateAttribute : Attribute
    {
        protected ValidateAttribute()
        {
        }
    }

    public class RequiredAttribute : ValidateAttribute
    {
        /// <summary>
        /// Both templates put their argument in the {0} slot.
        /// </summary>
        const string errMsgTemplate = "The field {0} is required";
        const string noEmptyMsgTemplate = "The field {0} cannot be empty";

        /// <summary>
        /// The constructor's default matches this initializer, so a plain [Required] allows empty
        /// values.
        /// </summary>
        bool allowEmpty = true;

        public RequiredAttribute(bool allowEmpty = true)
        {
            this.allowEmpty = allowEmpty;
        }

    }
}
