/*
 * Turns stage event documents from the data store into StageEvent objects by joining each one with
 * its schedule. It also tracks whether each event's alert popup has been viewed. CheckAllTickets
 * runs after every data update and at the start of each GetActiveEvents call. For each held stage
 * ticket that expires after its event ends, it inserts a temporary slot reaching to the ticket's
 * expiry. That way ticket holders still see the event as active. GetActiveEvents returns the
 * active events and starts downloading any stage asset bundle not yet on the device.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.ReferenceData.ReferenceValue;
using Velrilix.Library.VelrilixTime;
using Bingo.ReferenceData;

namespace Bingo.ReferenceData
{
	public class StageEvents : DepotController
	{
    public static string resourceType = "StageEvent";
		/// <summary>
		/// For example, reference "spring" becomes the PlayerPrefs key "alert_shown_spring".
		/// </summary>
		private const string AlertShownKey = "alert_shown_{0}";
		EventSchedules m_schedules;

		public StageEvents(BPDataStoreController controller, EventSchedules schedules) : base(controller)
		{
			m_schedules = schedules;
		}

		DepotEntity<RDStageEvent> stageEvents
		{
			get { return ((BPDataStoreController)m_dataStoreController).Data.StageEvents; }
		}

    public override void OnDataUpdated()
    {
      base.OnDataUpdated();

      CheckAllTickets();
    }

		/// <summary>
		/// Returns null when the document is missing or its eventSchedule does not resolve, so
		/// callers must check for null.
		/// </summary>
		public StageEvent Get(string reference)
		{
			RDStageEvent stageEvent = stageEvents.Get(reference);
			if (stageEvent == null) {
				return null;
			}

			EventSchedule schedule = m_schedules.Get(stageEvent.eventSchedule);
			if (schedule == null) {
				return null;
			}

			return new StageEvent(stageEvent, schedule);
		}

		public List<StageEvent> GetActiveEvents(System.DateTime currentTime)
		{
      // Runs first so that schedules extended by tickets count as active in the loop below.
      CheckAllTickets();

			List<StageEvent> events = new List<StageEvent>();

			foreach (RDStageEvent stageEventData in stageEvents.GetDocuments())
			{
        var stageEvent = Get(stageEventData.reference);

        if (stageEvent == null) 
        {
          continue;
        }

				if (stageEvent.IsActive())
				{
          events.Add(stageEvent);

          // This download check runs on every call for each active event, and it skips bundles
          // already downloaded.
          var stage = BingoPop.Get().stages.GetStage(stageEvent.StageRef);
          if (!BingoPop.Get().m_assetController.IsBundleDownloaded(stage.assetBundle))
          {
            BingoPop.Get().m_assetController.DownloadAssetBundle(stage.assetBundle);
          }
				}
			}

      return events;
		}

		public void SetPopupViewed(string reference)
		{
			string key = string.Format(AlertShownKey, reference);
			PlayerPrefs.SetInt(key, 1);
		}

		public bool HasViewedPopup(StageEvent evt)
		{
			string key = string.Format(AlertShownKey, evt.reference);
			// PlayerPrefs.GetInt returns 0 for a key never set, so an event counts as unviewed
			// until SetPopupViewed stores 1.
			return (PlayerPrefs.GetInt(key) > 0);
		}

    private void CheckAllTickets()
    {
      var tickets = BingoPop.Get().m_eventTickets.GetActiveTickets();
      foreach (var ticket in tickets)
      {
        // Only stage-type tickets that the player holds at least one of are considered.
        if (ticket.EventType == (int)TicketType.Stage
         && BingoPop.Get().Inventory.QuantityOfItem(ticket.Reference) > 0)
        {
          var ticketItem = BingoPop.Get().Inventory.GetItem<EventTicketItem>(ticket.Reference);
          if (ticketItem == null) continue;

          var stageEvent = Get(ticket.EventRef);
          if (stageEvent == null) continue;

          // Converts the event end to Unix seconds so it can be compared with the ticket expiry.
          // For example, an end of 1000 and an expiry of 1500 inserts a slot running from the
          // epoch to 1500.
          double endTime = Velrilix.Framework.Casual.CasualGame.Get().m_time.UnixSecondsSinceEpoch(stageEvent.GetEndTime());
          if (ticketItem.ExpiresAt() > endTime)
          {
            // The slot starts at the epoch, so it covers all time up to the ticket's expiry.
            stageEvent.InsertTemporarySchedule(VelrilixTimeController.Epoch, BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(ticketItem.ExpiresAt()));
          }
        }
      }
    }

	}
}
