/*
 * Ad request event that forwards type, provider and ad id unchanged.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPAdRequest : AdRequest
	{
		public BPAdRequest (string type, string provider, string adId) : base (type, provider, adId)
		{
		}
	}
}
