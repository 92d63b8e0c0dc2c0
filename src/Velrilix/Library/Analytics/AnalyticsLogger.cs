/*
 * Queues analytics event logs in memory, saves them to a binary file and posts them to a remote
 * URL in batches. A subclass instance becomes the shared logger that Get returns.
 * AnalyticsEventLog.Send reaches QueueEntry through it. Initialize must run first: it sets
 * LOG_PATH and reloads saved entries, and until then Update does nothing and QueueEntry refuses
 * logs. Update drives timed dispatch through SendToServer, which takes the oldest entries off the
 * queue, puts them back at the front on any failure, and rewrites the file after each server
 * reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Velrilix.Core.Web;
using Velrilix.Library.Web;
using Velrilix.Core;

namespace Velrilix.Library.Analytics
{
	public abstract class AnalyticsLogger
	{
		public delegate void BPEventLogHook (AnalyticsEventLog log);
		public delegate string RemoteUrlDelegate();
		public string LOG_PATH = String.Empty;
		/// <summary>
		/// Cap on queued entries. CheckQueueSize discards the oldest entries beyond it, so unsent
		/// logs are lost first-in-first-out while nothing is being delivered.
		/// </summary>
		public int MAX_LOG_COUNT = 1000;
		public int SESSION_PING_SECONDS = 60;
		public int SESSION_DISPATCH_SECONDS = 20;
		public int LOG_BATCH_SIZE = 40;
		/// <summary>
		/// Asked for the target address on every dispatch. While it is null, SendToServer returns
		/// at once and entries stay queued.
		/// </summary>
		public AnalyticsLogger.RemoteUrlDelegate RemoteUrl;

		/// <summary>
		/// Each constructor call sets this, so the most recently constructed logger is the one Get
		/// returns; it is null until one exists.
		/// </summary>
		protected static AnalyticsLogger _self = null;
		private List<AnalyticsEventLog> liveLogs = null;
		/// <summary>
		/// Logs handed out by FindOrCreate, keyed by type and name, so repeated calls keep adding
		/// to one entry until it is queued.
		/// </summary>
		private Dictionary<string, AnalyticsEventLog> incrementalLogs;

		#region Member Variables
		private string sessionId = null;
		private bool isInitialized = false;
		private float timeSinceSessionPing = 0.0f;
		private float timeSinceDispatch = 0.0f;
		#endregion

		public AnalyticsLogger ()
		{
			_self = this;

			incrementalLogs = new Dictionary<string, AnalyticsEventLog>();
			sessionId = System.Guid.NewGuid().ToString();
		}

		public static AnalyticsLogger Get()
		{
			return _self;
		}

		/// <summary>
		/// PreFilter sees each log as Create builds it, QueueFilter sees it just before it joins
		/// the queue, and PostFilter sees it just before it is turned into a dictionary for
		/// sending.
		/// </summary>
		public event BPEventLogHook PreFilter;
		public event BPEventLogHook PostFilter;
		public event BPEventLogHook QueueFilter;

		public bool IsInitialized()
		{
			return isInitialized;
		}

		/// <summary>
		/// Initialize the logging system So we're ready to log before the login system finishes up
		/// That way we can log before the user even logins in
		/// </summary>
		public void Initialize()
		{
			LOG_PATH = Application.persistentDataPath + "/event_logs.bin";
			try 
			{
				if (VelrilixFile.Exists(LOG_PATH))
				{
					IFormatter formatter = new BinaryFormatter();
					// Limits what the saved file may rebuild to the types EventLogBinder allows.
					// Any other type throws, which lands in the catch below and starts an empty
					// queue.
					formatter.Binder = new EventLogBinder();
					Stream fileStream = VelrilixFile.OpenRead(LOG_PATH);
					liveLogs = (List<AnalyticsEventLog>)formatter.Deserialize(fileStream);

					Debug.Log("Reusing log stream");
					Debug.Log("Found " + liveLogs.Count + " entries");

					fileStream.Close();
				} 
				else 
				{
					liveLogs = new List<AnalyticsEventLog>();
				}
			} 
			catch (Exception e)
			{
				Debug.LogWarning("Creating log stream. " + e.Message);
				liveLogs = new List<AnalyticsEventLog>();
			}

			isInitialized = true;
		}

		/// <summary>
		/// Update the logging system with the specified deltaTime.
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		public void Update (float deltaTime)
		{
			// Time is counted only after Initialize. With the default settings, a batch of up to
			// 40 entries is attempted about every 20 seconds, and a session/ping entry is queued
			// about every 60.
			if (!IsInitialized())
				return;

			// Increment our sinces
			timeSinceDispatch += deltaTime;
			timeSinceSessionPing += deltaTime;
			
			// Should we attempt to submit
			if (timeSinceDispatch > SESSION_DISPATCH_SECONDS)
			{
				timeSinceDispatch = 0f;
				
				// Wrap our flush in a try catch
				try
				{
					SendToServer();
				}
				catch (Exception e)
				{
					Debug.LogWarning(e.Message);
				}
			}
			
			// Let the logging system know we're still here
			if (timeSinceSessionPing > SESSION_PING_SECONDS)
			{
				timeSinceSessionPing = 0;
				Create("session", "ping").Send();
			}
		}

		public AnalyticsEventLog Create(string event_type, string event_name)
		{
			AnalyticsEventLog log = new AnalyticsEventLog(event_type, event_name);
			if (PreFilter != null)
			{
				PreFilter(log);
			}

			return log;
		}

		public AnalyticsEventLog FindOrCreate(string event_type, string event_name, bool resetLog = false)
		{
			AnalyticsEventLog log;
			// For example, type "level" and name "complete" give the key "level_complete".
			string incrementalLogKey = event_type + "_" + event_name;
			if (!incrementalLogs.TryGetValue(incrementalLogKey, out log))
			{
				log = Create(event_type, event_name);
				log.IncrementalLogKey = incrementalLogKey;

				incrementalLogs.Add(incrementalLogKey, log);
			}

			// Clear gives the reused log new dictionaries, a new time and a new UniqueId, but
			// keeps IncrementalLogKey so the log is still tracked.
			if (resetLog)
				log.Clear();

			return log;
		}

		public bool QueueEntry(AnalyticsEventLog log)
		{
			if (!IsInitialized())
			{
				Debug.LogWarning("Logging called too early!");
				return false;
			}

			try
			{
				// Queuing ends tracking, so the next FindOrCreate with the same type and name
				// builds a fresh log instead of changing one already queued.
				if (!String.IsNullOrEmpty(log.IncrementalLogKey) && incrementalLogs.ContainsKey(log.IncrementalLogKey))
				{
					incrementalLogs.Remove(log.IncrementalLogKey);
				}

				// Logs built with an empty type or name carry the suppressed marker and are
				// dropped here, after their tracking has been removed.
				if (log.EventType == AnalyticsEventLog.suppressed_name ||
					log.EventName == AnalyticsEventLog.suppressed_name) {
					
					return false;
				}

				if (QueueFilter != null)
				{
					QueueFilter(log);
				}

				CheckQueueSize();
				liveLogs.Add(log);

				return true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Stopping log queue due to " + e.Message);
			}

			return false;
		}

		public void SendToServer()
		{
			if(this.RemoteUrl == null)
				return;
			string logUrl = this.RemoteUrl();
			// Skip the flush if there's nothing to do
			if (this.liveLogs.Count == 0)
				return;
			
			Queue<AnalyticsEventLog> logSlice;

			// Make our dispatch block
			lock (liveLogs) 
			{
				// Clip the liveLogs to our block size
				int count = Mathf.Min(liveLogs.Count, LOG_BATCH_SIZE);
				// Takes the oldest entries: with 95 queued and a batch size of 40, entries 0 to 39
				// go out and 55 remain.
				logSlice = new Queue<AnalyticsEventLog>(liveLogs.GetRange(0, count));
				liveLogs.RemoveRange(0, count);
			}

			Dictionary<string, System.Object> dataSet = new Dictionary<string, System.Object>();
			System.Collections.ArrayList boxedLogs = new System.Collections.ArrayList();
			try
			{
				foreach (AnalyticsEventLog log in logSlice)
				{
					if (PostFilter != null)
					{
						PostFilter(log);
					}

					boxedLogs.Add(log.ToDictionary());
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("Failed to post-process logs " + e.Message);
					
				lock (liveLogs) 
				{
					// Puts the batch back at the front in its original order, so a later dispatch
					// retries it before newer entries.
					liveLogs.InsertRange(0, logSlice);
				}

				return;
			}

			dataSet["logs"] = boxedLogs;
			VelrilixWebController.Get().Send(
				logUrl,
				VelrilixRequestType.POST,
				dataSet,
				(success, request) => {
					if (success)
					{
						Debug.Log("Flushed " + logSlice.Count + " log entries");
						// The file is rewritten on either outcome, so it holds what is still
						// queued: the remaining entries after success, or those plus the returned
						// batch after failure.
						SaveToDisk();
					} 
					else 
					{
						lock (liveLogs) 
						{
							liveLogs.InsertRange(0, logSlice);
						}

						SaveToDisk();
						if(request != null)
							Debug.LogWarning("Error sending event logs: " + request.Error);
					}
				});
		}

		private void CheckQueueSize()
		{
			if (liveLogs.Count > MAX_LOG_COUNT)
			{
				int numOverLimit = liveLogs.Count - MAX_LOG_COUNT;
				liveLogs.RemoveRange(0, numOverLimit);
			}
		}

		public bool SaveToDisk()
		{
			try 
			{
				IFormatter formatter = new BinaryFormatter();
				Stream fileStream = VelrilixFile.OpenWrite(LOG_PATH);
				if (fileStream != null)
				{
					// Truncates the stream so that a shorter list does not leave older bytes after
					// it in the file.
					fileStream.SetLength(0);
					formatter.Serialize(fileStream, liveLogs);
					fileStream.Close();
					Debug.Log("Stored " + liveLogs.Count + " log entries");
				}
				return true;
			} 
			catch (Exception e) 
			{
				Debug.LogWarning("Failed to save local logs:" + e.Message);
				return false;
			}
		}

		public void GenerateSessionId()
		{
			sessionId = System.Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Only lets the stored log file bring back the plain data types a log is made of.
		/// </summary>
		private sealed class EventLogBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (!IsAllowed(type))
				{
					throw new SerializationException("Unexpected type in log file: " + typeName);
				}
				return type;
			}

			private static bool IsAllowed(Type type)
			{
				if (type == null)
					return false;
				if (type.IsArray)
					return IsAllowed(type.GetElementType());
				// Primitives, strings, DateTime, decimal, ArrayList and the log type itself cover
				// the values that an entry's fields and dictionaries hold.
				if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object) ||
					type == typeof(DateTime) || type == typeof(decimal) || type == typeof(ArrayList) ||
					type == typeof(AnalyticsEventLog))
					return true;
				if (!type.IsGenericType)
					return false;

				Type definition = type.GetGenericTypeDefinition();
				// Dictionary serializes its comparer along with its entries, so comparer types
				// from System.Collections.Generic must bind as well as the collections themselves.
				bool allowedDefinition = definition == typeof(List<>) || definition == typeof(Dictionary<,>) ||
					definition == typeof(KeyValuePair<,>) ||
					(definition.Namespace == "System.Collections.Generic" && definition.Name.Contains("Comparer"));
				if (!allowedDefinition)
					return false;

				// Every type argument must pass too. Dictionary<string, object> binds, while a
				// Dictionary holding any other class type does not.
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!IsAllowed(argument))
						return false;
				}
				return true;
			}
		}
	}

}
