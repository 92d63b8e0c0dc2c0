/*
 * Returns the user segment for a reference string.
 */
namespace Velrilix.Framework.Casual.UserProfilers
{
	public interface UserSegmentController
	{
		RDUserSegment GetUserSegment(string reference);
	}

}
