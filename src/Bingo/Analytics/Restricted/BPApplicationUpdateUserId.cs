/*
 * User id update event that forwards the newUser flag to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPApplicationUpdateUserId : ApplicationUpdateUserId
	{
		public BPApplicationUpdateUserId (bool newUser) : base (newUser)
		{
		}
	}
}
