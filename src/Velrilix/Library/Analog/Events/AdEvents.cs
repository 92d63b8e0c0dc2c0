using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
	/// <summary>
	/// An ad was asked for: the kind of ad, the provider and the game's id for it.
	/// </summary>
	[Serializable]
	public class AdRequest : BaseEvent
	{
		public AdRequest(string type, string provider, string adId)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "ad";
			event_info.name = "request";
			AddEventData("ad_type", type);
			AddEventData("provider", provider);
			AddEventData("ad_id", adId);
		}

		public override bool ValidateChild()
		{
			return event_info.GetKey("provider") != null;
		}
	}

	/// <summary>
	/// How an ad that was asked for ended.
	/// </summary>
	[Serializable]
	public class AdResponse : BaseEvent
	{
		public AdResponse(string type, string provider, Status status, string adId)
		{
			event_info = new EventInfo(new EventData());
			event_info.type = "ad";
			event_info.name = "response";
			AddEventData("ad_type", type);
			AddEventData("provider", provider);
			AddEventData("status", status.ToString());
			AddEventData("ad_id", adId);
		}

		public override bool ValidateChild()
		{
			return event_info.GetKey("provider") != null;
		}
	}
}
