using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velrilix.Library.Analytics
{
	[Serializable]
	public class AnalyticsEventLog
	{
		public string  	EventType;											// Big bucket event type
		public string   EventName;												// Specific event type
		public string			Version									= "1.0";					// Logging system version
		public string			Source;														// What system created this log
		public DateTime			EventTime;										// UTC time event happened
		public string			UniqueId;													// Generate on device ID for this event (split brain merging)

		public Dictionary<string, System.Object> EventDataDict;				// dict of name/value pairs for event specific info
		public Dictionary<string, System.Object> BaseData;					// all event objects get set here (version and such)
		public Dictionary<string, System.Object> ContextDataDict;			// dict of name/value pairs for context info: device info like Country, Phone Model, Connection type, etc.

		// Used for finding incremental logs
		public string IncrementalLogKey;											// They Type_Name used to find this incremental log
		
		#region Skip Flag
		// indicates that this log entry should be ignored because of our filters
		public static string suppressed_name = "AEL_SUPPRESSED";
		#endregion

		public static string DATE_PATTERN = "yyyy-MM-ddTHH:mm:ssZ";

		public AnalyticsEventLog(string event_type, 
		                         string event_name)
		{
			if (String.IsNullOrEmpty(event_type) || String.IsNullOrEmpty(event_name))
			{
				Debug.LogWarning("AnalyticsEventLog: Invalid category or name - These logs will never see the light of day!");

				if (String.IsNullOrEmpty(event_type))
				{
					event_type = suppressed_name;
				}

				if (String.IsNullOrEmpty(event_name))
				{
					event_name = suppressed_name;
				}
			}

			// These are required
			EventType = event_type;
			EventName = event_name;

			// Defaults
			Version = "1.0";
			Source = "native";

			// Initialize the data structures
			Clear();
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
			// Event time defaults to creation time
			EventTime = DateTime.UtcNow;

			// Create the dictionary thingies
			BaseData = new Dictionary<string, System.Object>();
			EventDataDict = new Dictionary<string, System.Object>();
			ContextDataDict = new Dictionary<string, System.Object>();

			// This is uniqueid shenanigans - does not need to be secure, just for deduplication when log packets are split
			UniqueId = System.Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Send this log to our logging subsystem 
		/// </summary>
		public bool Send()
		{
			return AnalyticsLogger.Get().QueueEntry(this);
		}

		/// <summary>
		/// Adds the event data.
		/// </summary>
		/// <returns>The event data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog EventDataObject(string name, System.Object value)
		{
			return setEventData(name, value);
		}

		/// <summary>
		/// Adds the context data.
		/// </summary>
		/// <returns>The context data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog ContextDataObject(string name, System.Object value)
		{
			return setContextData(name, value);
		}
	
		public AnalyticsEventLog ContextData(string name, int value)
		{
			return setContextData(name, value);
		}
		
		public AnalyticsEventLog ContextData(string name, string value)
		{
			return setContextData(name, value);
		}
		
		public AnalyticsEventLog ContextData(string name, bool value)
		{
			return setContextData(name, value);
		}
		
		public AnalyticsEventLog ContextData(string name, float value)
		{
			return setContextData(name, value);
		}
		
		public AnalyticsEventLog ContextData(string name, long value)
		{
			return setContextData(name, value);
		}

		/// <summary>
		/// Adds a collection of Event data.
		/// </summary>
		/// <param name="logValues">Log values.</param>
		public void EventData(Dictionary<string, System.Object> logValues)
		{
			foreach (string name in logValues.Keys)
			{
				setEventData(name, logValues[name]);
			}
		}	

		/// <summary>
		/// Adds a collection of Event data.
		/// </summary>
		/// <param name="logValues">Log values.</param>
		public void EventData(Dictionary<string, string> logValues)
		{
			foreach (string name in logValues.Keys)
			{
				setEventData(name, logValues[name]);
			}
		}
		
		/// <summary>
		/// Adds the event data.
		/// </summary>
		/// <returns>The event data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog EventData(string name, int value)
		{
			return setEventData(name, value);
		}


		public AnalyticsEventLog EventData(string name, float value)
		{
			return setEventData(name, value);
		}

		public AnalyticsEventLog EventData(string name, string value)
		{
			return setEventData(name, value);
		}

		public AnalyticsEventLog EventData(string name, bool value)
		{
			return setEventData(name, value);
		}

		public AnalyticsEventLog IncrementEventData(string name, int amount)
		{
			int currentValue = 0;
			if (EventDataDict.ContainsKey(name))
			{
				currentValue = (int)EventDataDict[name];
			}

			return setEventData(name, currentValue + amount);
		}

		public void PrintToConsole()
		{
#if PRINT_TO_CONSOLE
			Debug.Log(ToString());
#endif
		}

		/// <summary>
		/// Set an int key.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog Set(string name, int value)
		{
			return setBase(name, value);
		}
		
		/// <summary>
		/// Set a float key.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog Set(string name, float value)
		{
			return setBase(name, value);
		}
		
		/// <summary>
		/// Set a string key.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog Set(string name, string value)
		{
			return setBase(name, value);
		}
		
		/// <summary>
		/// Set a bool key
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public AnalyticsEventLog Set(string name, bool value)
		{
			return setBase(name, value);
		}

		/// <summary>
		/// Used to prepare this log event to be sent to the server
		/// </summary>
		/// <returns>The dictionary.</returns>
		public Dictionary<string, System.Object> ToDictionary()
		{
			// Start with the raw data blob
			Dictionary<string, System.Object> serializedData = 
				new Dictionary<string, System.Object>(BaseData);

			// Add the structure shortcuts
			serializedData["event_type"] = this.EventType;
			serializedData["event_name"] = this.EventName;
			serializedData["version"] = this.Version;
			serializedData["source"] = this.Source;

			serializedData["event_time"] = this.EventTime.ToString(DATE_PATTERN);
			
			// Add the context and reporting structures
			serializedData["context_data"] = this.ContextDataDict;
			serializedData["event_data"] = this.EventDataDict;
			
			return serializedData;
		}

		/// <summary>
		/// Returns a readable dump of the log.
		/// </summary>
		public override string ToString ()
		{
			string serializedData = "EventType: " + this.EventType + Environment.NewLine;
			serializedData += "EventName: " + this.EventName + Environment.NewLine;
			
			serializedData += "ContextData: " + Environment.NewLine;
			foreach (var kvPair in ContextDataDict)
			{
				serializedData += "\t" + kvPair.Key + ": " + kvPair.Value + Environment.NewLine;
			}
			
			serializedData += "EventData:" + Environment.NewLine;
			foreach (var kvPair in EventDataDict)
			{
				serializedData += "\t" + kvPair.Key + ": " + kvPair.Value + Environment.NewLine;
			}

			return serializedData;
		}

		#region Private Members

		/// <summary>
		/// Sets the event data.
		/// </summary>
		/// <returns>The event data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		AnalyticsEventLog setEventData(string name, System.Object value)
		{
			if (value != null)
			{
				EventDataDict[name] = value;
			}
			
			return this;
		}

		/// <summary>
		/// Sets the context data.
		/// </summary>
		/// <returns>The context data.</returns>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		AnalyticsEventLog setContextData(string name, System.Object value)
		{
			if (value != null)
			{
				ContextDataDict[name] = value;
			}
			
			return this;
		}

		AnalyticsEventLog setBase(string name, System.Object value)
		{
			if (value != null)
			{
				BaseData[name] = value;
			}

			return this;
		}
		
		#endregion
	}
}
