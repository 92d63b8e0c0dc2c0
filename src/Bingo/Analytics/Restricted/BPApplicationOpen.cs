/*
 * Application open event with no fields beyond its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPApplicationOpen : ApplicationOpen
	{
		public BPApplicationOpen ()
		{
		}
	}
}
