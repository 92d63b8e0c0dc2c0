using System.Collections.Generic;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual.UserProfilers
{
	/// <summary>
	/// A group of players: those for whom every qualifier holds.
	/// </summary>
	[Group("Purchasing")]
	public abstract class RDBaseUserSegment : BaseEntityDocument
	{
		public abstract List<BaseQualifier> Qualifiers();

		public virtual bool Evaluates(BaseUserProfiler userProfiler)
		{
			foreach (BaseQualifier qualifier in Qualifiers())
			{
				if (!qualifier.Evaluates(userProfiler))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A segment without qualifiers would take every player, so it is not valid.
		/// </summary>
		public virtual bool IsValid()
		{
			List<BaseQualifier> qualifiers = Qualifiers();
			return qualifiers != null && qualifiers.Count > 0;
		}
	}
}
