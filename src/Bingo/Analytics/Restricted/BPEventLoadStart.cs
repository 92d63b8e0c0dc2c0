/*
 * Load start event passing the name unchanged to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPEventLoadStart : EventLoadStart
	{
		public BPEventLoadStart (string name) : base (name)
		{
		}
	}
}
