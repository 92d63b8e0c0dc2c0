/*
 * Collects game analytics events in a queue and forwards them in batches to an Analog client.
 * LoadContent reads the EnableAnalog feature flag. InitializeAnalog creates the client, and only
 * when the environment check passes, so it has to run before UpdateUserID and before any flush.
 * Update advances the controller and calls FlushLoggingQueue once queued events have waited long
 * enough. Every Log method wraps its arguments in the matching event type and hands it to Send,
 * which stamps player state onto the event and enqueues it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Analog;
using Velrilix.Library.Analog.Events.Base;
using Bingo.Analytics.Restricted;
using Velrilix.Library.Analog.Events.Base.App;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics
{
	public class BPAnalog : VelrilixController
	{
		/*--------------------------------
		 * PROPERTIES
		 *-------------------------------*/

		private const string AnalogEndpoint = "https://events.example/bingo-production/v1/events";
		private const string AnalogAPIKey = "fake_key";
		private Analog analog;
		private AnalogController analogController;
		/// <summary>
		/// Events wait here until FlushLoggingQueue runs; Send caps the length.
		/// </summary>
		private Queue<BaseEvent> queuedLogs = new Queue<BaseEvent>();
		/// <summary>
		/// Grows only while the queue is non-empty and is reset to zero on each flush.
		/// </summary>
		private float timeSinceQueueFlush = 0;
		/// <summary>
		/// This is compared against accumulated deltaTime, and a flush happens on the first Update
		/// that pushes the total past 60.
		/// </summary>
		private float minimumLogQueueTime = 60;
		/// <summary>
		/// Set from the feature flag in LoadContent; while false, Send discards events and the
		/// controller is not updated.
		/// </summary>
		private bool AnalogEnabled = false;

		public BPAnalog() : base ()
		{
			analogController = new AnalogController ();
		}

		public override bool LoadContent()
		{
			bool loaded = base.LoadContent();
			AnalogEnabled = BingoPop.Get().features.GetValue("EnableAnalog");
			return loaded;
		}

		public void InitializeAnalog(string userID, string appVersion)
		{
			// The controller is initialized and loaded before it is passed to the Analog client
			// below.
			analogController.Initialize();
			analogController.LoadContent();

			// The context starts with zero variant, session and time-segment values and an empty
			// property map; only userID and appVersion come from the caller.
			int variantID = 0;
			long clientSessionID = 0;
			long timeSegmentEpochTime = 0;
			long timeSegmentInterval = 0;
			var properties = new Dictionary<string, string> ();
			
			var context = new EventContext (GameName.bazingo, EnvironmentName.staging, userID, appVersion, variantID, clientSessionID, timeSegmentEpochTime, timeSegmentInterval, properties);

			// The client is created only when this check passes; otherwise analog stays null.
			if (BingoPop.Get().m_environment)
			{
				this.analog = new Analog(context, false, this.analogController, AnalogEndpoint, AnalogAPIKey, new BPAnalogTime());
			}
		}

		public void UpdateUserID(string userID)
		{
			// Requires InitializeAnalog to have already created the client.
			analog.eventContext.userId = userID;
		}
		
		public override void Update(float deltaTime)
		{
			if(analogController != null && AnalogEnabled)
			{
				analogController.Update(deltaTime);
			}

			// Example: with events queued and a deltaTime of 0.5 per call, the timer reaches 60.5
			// on the 121st call and the queue flushes.
			if (queuedLogs.Count > 0) {
				timeSinceQueueFlush += deltaTime;
				if(timeSinceQueueFlush > minimumLogQueueTime) {
					FlushLoggingQueue();
				}
			}
		}
		
		/// <summary>
		/// Resets the timer, sends every queued event in enqueue order through the client, then
		/// empties the queue.
		/// </summary>
		public void FlushLoggingQueue() {
			timeSinceQueueFlush = 0;
			foreach(var log in queuedLogs) {
				analog.Send(log);
			}
			queuedLogs.Clear();
		}

		public void Send(BaseEvent eventLog) {
			if(!AnalogEnabled) {
				return;
			}

			// Drops the oldest events until at most 1000 remain, so after the enqueue below the
			// queue holds at most 1001.
			while(queuedLogs.Count > 1000) {
				queuedLogs.Dequeue();
			}

			// Player fields are captured when the event is queued, not when it is flushed; with no
			// inventory they are left off.
			var inventory = BingoPop.Get().Inventory;
			if(inventory != null) {
				eventLog.AddEventData("xp", inventory.Xp);
				eventLog.AddEventData("softCurrency", inventory.GetItem("cash").Quantity);
				eventLog.AddEventData("hardCurrency", inventory.GetItem("tokens").Quantity);
				eventLog.AddEventData("level", inventory.Level);
				eventLog.AddEventData("userId", BingoPop.Get().userController.UserID);
			}
			
			queuedLogs.Enqueue(eventLog);
		}

		/// <summary>
		/// Each Log method below builds the matching event from its arguments and routes it through
		/// Send, so it is dropped while analytics is disabled.
		/// </summary>
		public void LogAdRequest(string type, string provider, string adId)
		{
			var ev = new BPAdRequest(type, provider, adId);
			this.Send(ev);
		}

		public void LogAppCrashRecovery(DateTime crashDateTime, string lastSceneView)
		{
			var ev = new BPAppCrashRecovery(crashDateTime, lastSceneView);
			this.Send(ev);
		}

		public void LogAppCrashSignal(DateTime crashDateTime, string stackTrace)
		{
			var ev = new BPAppCrashSignal(crashDateTime, stackTrace);
			this.Send(ev);
		}

		public void LogApplicationInstall()
		{
			var ev = new BPApplicationInstall();
			this.Send(ev);
		}

		public void LogApplicationOpen()
		{
			var ev = new BPApplicationOpen();
			this.Send(ev);
		}

		public void LogApplicationTagInstallSource(string source_type, string trackerName, string network, string campaign, string adgroup, string creative, string clickLabel)
		{
			var ev = new BPApplicationTagInstallSource(source_type, trackerName, network, campaign, adgroup, creative, clickLabel);
			this.Send(ev);
		}

		public void LogApplicationUpdateUserId()
		{
			// Always reports newUser as false.
			var ev = new BPApplicationUpdateUserId(false);
			this.Send(ev);
		}

		public void LogEventLoadStart(string name)
		{
			var ev = new BPEventLoadStart(name);
			this.Send(ev);
		}

		public void LogEventLoadEnd(string name)
		{
			var ev = new BPEventLoadEnd(name);
			this.Send(ev);
		}

		public void LogFacebookConnect(string FBFirstName, string FBLastName, string FBName, string FBGender, string FBId, string FBLocale, string FBAgeRangeMin, string FBEmail, string FBTimezone)
		{
			var ev = new BPFacebookConnect(FBFirstName, FBLastName, FBName, FBGender, FBId, FBLocale, FBAgeRangeMin, FBEmail, FBTimezone);
			this.Send(ev);
		}

		public void LogGenericEvent(string type, string name)
		{
			var ev = new BPGenericEvent(type, name);
			this.Send(ev);
		}

		public void LogItemTransaction(string eventName, string item, Velrilix.Library.Analog.Events.ItemTransaction.Type itemTransactionType, long quantity, long amountBeforeEvent)
		{
			var ev = new BPItemTransaction(eventName, item, itemTransactionType, quantity, amountBeforeEvent);
			this.Send(ev);
		}

		public void LogGameStart(Guid matchId)
		{
			var ev = new BPMatchStart(matchId);
			this.Send(ev);
		}

		public void LogGameEnd(Guid matchId)
		{
			var ev = new BPMatchEnd(matchId);
			this.Send(ev);
		}
	}
}
