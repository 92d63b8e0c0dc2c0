using System.Collections.Generic;

namespace Velrilix.Framework.Casual.UserProfilers
{
	/// <summary>
	/// A rule of a user segment document: the function key picks the test and the lists hold its
	/// operands; the test itself is DeprecatedUserQualifierData's.
	/// </summary>
	public class UserQualifier
	{
#pragma warning disable 618
		public QualifierFunction bingoFunctionKey;
#pragma warning restore 618
		public List<int> ints;
		public List<float> floats;
		public List<string> strings;
		public List<bool> bools;

		public bool Evaluates(BaseUserProfiler userProfiler)
		{
			return DeprecatedUserQualifierData.LegacyEvaluates(userProfiler, bingoFunctionKey, strings, ints, floats, bools);
		}
	}
}
