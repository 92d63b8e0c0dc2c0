/*
 * Application install event with no fields beyond its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPApplicationInstall : ApplicationInstall
	{
		public BPApplicationInstall ()
		{
		}
	}
}
