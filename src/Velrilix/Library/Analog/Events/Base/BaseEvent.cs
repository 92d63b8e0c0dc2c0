using System;
using Newtonsoft.Json;

namespace Velrilix.Library.Analog.Events.Base
{
	/// <summary>
	/// How a request the event reports on ended.
	/// </summary>
	public enum Status
	{
		success,
		fail,
		cancel,
		client_fail,
		server_fail
	}

	/// <summary>
	/// An analytics event: its type, name and data in event_info, stamped with the time and
	/// context by Analog when sent. Each event checks its own fields in ValidateChild.
	/// </summary>
	[Serializable]
	public abstract class BaseEvent
	{
		/// <summary>
		/// Whether a transaction adds to a balance or takes from it.
		/// </summary>
		public enum Type
		{
			credit,
			debit
		}

		public EventInfo event_info;
		public string event_time;
		public App.EventContext context;

		public void AddEventData(string key, object value)
		{
			event_info.SetData(key, value);
		}

		public abstract bool ValidateChild();

		/// <summary>
		/// An event needs a type and a name, and whatever its own class checks.
		/// </summary>
		public bool Validate()
		{
			return event_info != null && !string.IsNullOrEmpty(event_info.type) && !string.IsNullOrEmpty(event_info.name) && ValidateChild();
		}

		public string ToJSON()
		{
			return JsonConvert.SerializeObject(this);
		}
	}
}
