/*
 * Load end event passing the name unchanged to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPEventLoadEnd : EventLoadEnd
	{
		public BPEventLoadEnd (string name) : base (name)
		{
		}
	}
}
