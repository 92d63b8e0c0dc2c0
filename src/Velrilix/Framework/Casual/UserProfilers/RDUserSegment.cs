/*
 * A reference-data segment that matches a user only when every one of its qualifiers evaluates
 * true for that user's profiler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.UserProfilers
{
	[Group("Purchasing")]
	public class RDUserSegment : BaseEntityDocument
	{
		public List<UserQualifier> bingoQualifiers;

        public RDUserSegment()
		{

		}

		public RDUserSegment(string reference)
		{
			this.reference = reference;
		}

		public virtual List<UserQualifier> Qualifiers()
		{
			// Returns a copy, so changes to the returned list leave bingoQualifiers untouched;
			// copying a null list throws ArgumentNullException.
			return new List<UserQualifier>(bingoQualifiers);
		}

		public virtual bool Evaluates(BaseUserProfiler userProfiler)
		{
			// An empty qualifier list matches every user.
			foreach (UserQualifier qualifier in Qualifiers())
			{
				if (!qualifier.Evaluates(userProfiler))
					return false;
			}

			return true;
		}

		public virtual bool IsValid()
        {
            if (bingoQualifiers == null)
                return false;

            if (bingoQualifiers.Count <= 0)
                return false;
                
            return true;
        }
	}
}
