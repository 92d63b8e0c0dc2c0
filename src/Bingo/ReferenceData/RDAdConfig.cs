/*
 * Reference-data record that decides whether an ad configuration applies to a user by checking the
 * user against each segment it references.
 */
using System.Collections.Generic;

using Velrilix.Framework.Casual.UserProfilers;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData 
{
	public class RDAdConfig: BaseEntityDocument
	{
		[EntityReference("UserSegments", true)]
		public List<string> userSegmentReferences;
		
		public int maxAdViews;
		public int payoutQuantity;

		
		public RDAdConfig()
		{

		}
		
		/// <summary>
		/// A null or empty reference list lets everyone through. A reference that userSegments
		/// cannot resolve is skipped, so only a found segment that fails to evaluate blocks the
		/// user.
		/// </summary>
		public bool CanShowUser(UserSegments userSegments, BaseUserProfiler user)
		{
			if (userSegmentReferences == null)
			{
				return true;
			}

			foreach (string userSegmentReference in userSegmentReferences)
			{
				var userSegment = userSegments.GetUserSegment(userSegmentReference);
				
				if (userSegment != null && !userSegment.Evaluates(user))
				{
					return false;
				}
			}
			
			return true;
		}
	}
}
