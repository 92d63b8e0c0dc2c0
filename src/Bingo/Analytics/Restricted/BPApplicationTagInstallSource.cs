/*
 * Install source attribution event passing the source type, tracker, network, campaign, ad group,
 * creative and click label unchanged to its base.
 */
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPApplicationTagInstallSource : ApplicationTagInstallSource
	{
		public BPApplicationTagInstallSource (string source_type, string trackerName, string network, string campaign, string adgroup, string creative, string clickLabel) : base (source_type, trackerName, network, campaign, adgroup, creative, clickLabel)
		{
		}
	}
}
