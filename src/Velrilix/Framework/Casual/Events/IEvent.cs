/*
 * Describes a timed resource that can say whether it is active at a given time, give its start and
 * end, and supply display data.
 */
using System;

namespace Velrilix.Framework.Casual.Events
{
	public interface IEvent
	{
		bool IsResourceActive(DateTime currentTime);
		DateTime ResourceStartTime();
		DateTime ResourceEndTime();

		string GetIconReference();
		int GetDisplayPriority();
		string GetResourceType();
	}
}
