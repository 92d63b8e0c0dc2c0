/*
 * Concrete analytics events and their payloads. Each event class builds an EventInfo around a
 * matching EventData subclass in its constructor and stamps a type and name on it; every one
 * except GenericEvent uses fixed constants, and every ValidateChild here returns true. Each
 * payload's SerializeJson writes its own properties into an object the caller has already opened,
 * then calls the base EventData serializer, so shared properties always follow the event-specific
 * ones.
 */
using System;
using Velrilix.Library.Analog.Events.Base;
using Newtonsoft.Json;

namespace Velrilix.Library.Analog.Events
{
	// ***************************
	// generic BaseEvent objects
	// ***************************

	[Serializable]
	public class EventLoadStart : BaseEvent
	{
		/// <summary>
		/// Shares the "event_load" type with EventLoadEnd; only the event name, "start" versus
		/// "end", tells them apart.
		/// </summary>
		private const string TYPE = "event_load";
		private const string NAME = "start";

		public EventLoadStart (string name) : base()
		{
			// The EventInfo has to exist before type and name are assigned, since those writes
			// land on it; the caller's name goes into the payload, not into event_info.name.
			this.event_info = new EventInfo(new EventLoadStartEventData(name));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		/// <summary>
		/// No event-specific checks: this override accepts every instance.
		/// </summary>
		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class EventLoadEnd : BaseEvent
	{
		private const string TYPE = "event_load";
		private const string NAME = "end";

		/// <summary>
		/// Mirrors EventLoadStart, but with NAME "end" and an EventLoadEndEventData payload.
		/// </summary>
		public EventLoadEnd (string name) : base()
		{
			this.event_info = new EventInfo(new EventLoadEndEventData(name));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class MatchStart : BaseEvent
	{
		/// <summary>
		/// MatchStart, MatchAction and MatchEnd share the "match" type and differ only by name;
		/// passing each the same matchId makes their payloads carry the same match_id.
		/// </summary>
		private const string TYPE = "match";
		private const string NAME = "start";

		public MatchStart (Guid matchId) : base()
		{
			this.event_info = new EventInfo(new MatchStartEventData(matchId));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class FacebookConnect : BaseEvent
	{
		private const string TYPE = "facebook_connect";
		private const string NAME = "data";

		/// <summary>
		/// Every profile value arrives as a string, including the age range and timezone; any of
		/// them may be null and is then left out of the JSON.
		/// </summary>
		public FacebookConnect (string fbFirstName, string fbLastName, string fbName, string fbGender, string fbId, string fbLocale, string fbAgeRangeMin, string fbEmail, string fbTimezone) : base()
		{
			this.event_info = new EventInfo(new FacebookConnectEventData(fbFirstName, fbLastName, fbName, fbGender, fbId, fbLocale, fbAgeRangeMin, fbEmail, fbTimezone));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class GenericEvent : BaseEvent
	{
		/// <summary>
		/// Unlike the other events, type and name come from the caller and the payload is a bare
		/// EventData, so only the base properties are serialized.
		/// </summary>
		public GenericEvent (string type, string name)
		{
			this.event_info = new EventInfo(new EventData());
			this.event_info.type = type;
			this.event_info.name = name;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class MatchAction : BaseEvent
	{
		private const string TYPE = "match";
		private const string NAME = "action";

		/// <summary>
		/// actionName is stored as given; the payload has no null check, so a null name is written
		/// as a JSON null.
		/// </summary>
		public MatchAction (Guid matchId, string actionName) : base()
		{
			this.event_info = new EventInfo(new MatchActionEventData(matchId, actionName));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	[Serializable]
	public class MatchEnd : BaseEvent
	{
		private const string TYPE = "match";
		private const string NAME = "end";

		public MatchEnd (Guid matchId) : base()
		{
			this.event_info = new EventInfo(new MatchEndEventData(matchId));
			this.event_info.type = TYPE;
			this.event_info.name = NAME;
		}

		public override bool ValidateChild() {
			return true;
		}
	}

	// ***************************
	// EventData objects
	// ***************************

	[Serializable]
	public class EventLoadStartEventData : EventData
	{
		/// <summary>
		/// Unlike the fields in FacebookConnectEventData, name is written even when null.
		/// </summary>
		public string name = null;

		public EventLoadStartEventData(string name){
			this.name = name;
		}

		public override void SerializeJson(JsonWriter writer){
			writer.WritePropertyName("name");
			writer.WriteValue(this.name);

			base.SerializeJson(writer);
		}
	}

	[Serializable]
	public class EventLoadEndEventData : EventData
	{
		public string name = null;

		public EventLoadEndEventData(string name){
			this.name = name;
		}

		public override void SerializeJson(JsonWriter writer){
			writer.WritePropertyName("name");
			writer.WriteValue(this.name);

			base.SerializeJson(writer);
		}
	}

	[Serializable]
	public class MatchStartEventData : EventData
	{
		/// <summary>
		/// Guid is a value type, so matchId is never null and match_id is always written.
		/// </summary>
		private Guid matchId;

		public MatchStartEventData (Guid matchId)
		{
			this.matchId = matchId;
		}

		public override void SerializeJson (JsonWriter writer)
		{
			writer.WritePropertyName("match_id");
			// JsonWriter has a Guid overload of WriteValue, so the id is written as its string
			// form rather than as a nested object.
			writer.WriteValue(matchId);
			base.SerializeJson(writer);
		}
	}

	[Serializable]
	public class FacebookConnectEventData : EventData
	{
		private string fb_first_name;
		private string fb_last_name;
		private string fb_name;
		private string fb_gender;
		private string fb_id;
		private string fb_locale;
		private string fb_age_range_min;
		private string fb_email;
		private string fb_timezone;

		public FacebookConnectEventData (string fbFirstName, string fbLastName, string fbName, string fbGender, string fbId, string fbLocale, string fbAgeRangeMin, string fbEmail, string fbTimezone)
		{
			this.fb_first_name = fbFirstName;
			this.fb_last_name = fbLastName;
			this.fb_name = fbName;
			this.fb_gender = fbGender;
			this.fb_id = fbId;
			this.fb_locale = fbLocale;
			this.fb_age_range_min = fbAgeRangeMin;
			this.fb_email = fbEmail;
			this.fb_timezone = fbTimezone;
		}

		/// <summary>
		/// Each profile field is emitted only when non-null, so a partial profile yields just the
		/// known keys; for example, supplying only an id and a name produces fb_name and fb_id and
		/// nothing else from this class.
		/// </summary>
		public override void SerializeJson(JsonWriter writer) {

			if (this.fb_first_name != null) {
				writer.WritePropertyName("fb_first_name");
				writer.WriteValue(this.fb_first_name);
			}

			if (this.fb_last_name != null) {
				writer.WritePropertyName("fb_last_name");
				writer.WriteValue(this.fb_last_name);
			}

			if (this.fb_name != null) {
				writer.WritePropertyName("fb_name");
				writer.WriteValue(this.fb_name);
			}

			if (this.fb_gender != null) {
				writer.WritePropertyName("fb_gender");
				writer.WriteValue(this.fb_gender);
			}

			if (this.fb_id != null) {
				writer.WritePropertyName("fb_id");
				writer.WriteValue(this.fb_id);
			}

			if (this.fb_locale != null) {
				writer.WritePropertyName("fb_locale");
				writer.WriteValue(this.fb_locale);
			}

			if (this.fb_age_range_min != null) {
				writer.WritePropertyName("fb_age_range_min");
				writer.WriteValue(this.fb_age_range_min);
			}

			if (this.fb_email != null) {
				writer.WritePropertyName("fb_email");
				writer.WriteValue(this.fb_email);
			}

			if (this.fb_timezone != null) {
				writer.WritePropertyName("fb_timezone");
				writer.WriteValue(this.fb_timezone);
			}

			// Base properties come last, after whichever fb_ fields were present.
			base.SerializeJson (writer);
		}
	}

	[Serializable]
	public class MatchActionEventData : EventData
	{
		private Guid matchId;
		private string actionName;

		public MatchActionEventData (Guid matchId, string actionName)
		{
			this.matchId = matchId;
			this.actionName = actionName;
		}

		public override void SerializeJson (JsonWriter writer)
		{
			writer.WritePropertyName("match_id");
			writer.WriteValue(matchId);

			writer.WritePropertyName("action_name");
			writer.WriteValue(actionName);

			base.SerializeJson(writer);
		}
	}

	[Serializable]
	public class MatchEndEventData : EventData
	{
		private Guid matchId;

		public MatchEndEventData (Guid matchId)
		{
			this.matchId = matchId;
		}

		public override void SerializeJson (JsonWriter writer)
		{
			writer.WritePropertyName("match_id");
			writer.WriteValue(matchId);
			base.SerializeJson(writer);
		}
	}
}
