/*
 * Ad response event that adds currency and reward quantity fields, and maps ad action names onto
 * response statuses.
 */
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;

namespace Bingo.Analytics.Restricted
{
	public class BPAdResponse : AdResponse
	{
		public BPAdResponse (string type, string provider, Status status, string adId, float revenue, string currency, string quantity) : base (type, provider, status, adId)
		{
			this.AddEventData("currency", currency);

			// The quantity goes under "quantity" either way; "cash" also sets earned_cash, and any
			// other currency sets earned_tokens.
			if(currency == "cash") {
				this.AddEventData("quantity", quantity);
				this.AddEventData("earned_cash", quantity);
			} else {
				this.AddEventData("quantity", quantity);
				this.AddEventData("earned_tokens", quantity);
			}
		}
        
		public static Status GetStatus(string actionName)
		{
			// Unknown action names fall to default and count as fail.
			switch(actionName) {
				case "ad_aborted":
					return Status.cancel;
				case "view":
				case "ad_rewarded":
				case "ad_finished":
				case "click":
					return Status.success;
				case "cant_display_ad":
				case "dont_show_interstitial_ad":
				case "ad_errored":
				default:
					return Status.fail;
			}
		}
	}
}
