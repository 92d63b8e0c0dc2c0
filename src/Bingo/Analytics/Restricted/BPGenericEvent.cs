/*
 * Generic event passing its type and name to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPGenericEvent : GenericEvent
	{
		public BPGenericEvent (string type, string name) : base (type, name)
		{
		}
	}
}
