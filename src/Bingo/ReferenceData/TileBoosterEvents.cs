/*
 * Reads tile booster documents from the data store and turns each one into a TileBoosterEvent
 * paired with its resolved schedule. GetActiveBoosterEvents first runs CheckAllTickets, so a held
 * event ticket can extend an event's schedule before activity is checked at the current UTC time.
 * Viewed popups are remembered in memory only.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.Enums;
using Newtonsoft.Json;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;
using Velrilix.Library.ReferenceData;
using Velrilix.Library.VelrilixTime;

namespace Bingo.ReferenceData {
    public class TileBoosterEvents : DepotController {
        /// <summary>
        /// The collection is read from the data store on every access, so nothing is cached here.
        /// </summary>
        private DepotEntity<RDTileBoosterEvent> m_boosters {
            get { return ((BPDataStoreController)m_dataStoreController).Data.M25_TileBoosterEvents; }
        }

        private List<string> viewedEvents = new List<string>();

        private EventSchedules m_schedules;

        public TileBoosterEvents(BPDataStoreController controller, EventSchedules schedules) : base(controller) {
            m_schedules = schedules;
        }

        public override void OnDataUpdated() {
            base.OnDataUpdated();
        }

        /// <summary>
        /// Returns null when either the document or its schedule is missing. Each call builds a new
        /// wrapper.
        /// </summary>
        public TileBoosterEvent Get(string reference) {
            RDTileBoosterEvent evt = m_boosters.Get(reference);
            if (evt == null) {
                return null;
            }
           
            EventSchedule schedule = m_schedules.Get(evt.eventSchedule);
            if (schedule == null) {
                return null;
            }
           
            TileBoosterEvent ev = new TileBoosterEvent(evt, schedule);
            return ev;
        }

        public List<TileBoosterEvent> GetActiveBoosterEvents() {
            CheckAllTickets();
            List<TileBoosterEvent> retList = new List<TileBoosterEvent>();
            foreach (RDTileBoosterEvent evt in m_boosters.GetDocuments()) {
                TileBoosterEvent ev = Get(evt.reference);
                if (ev == null) {
                    continue;
                }

                if (ev.IsResourceActive(CasualGame.Get().m_time.UtcNow())) {
                    retList.Add(ev);
                }
            }
            return retList;
        }

        /// <summary>
        /// Returns null when the event is unknown or inactive now. Unlike GetActiveBoosterEvents,
        /// it skips the ticket check.
        /// </summary>
        private TileBoosterEvent GetActiveBoosterEvent(string reference) {
            TileBoosterEvent ev = Get(reference);
            if ((ev == null) || (!ev.IsResourceActive(CasualGame.Get().m_time.UtcNow()))) {
                return null;
            }

            return ev;
        }

        /// <summary>
        /// Handles each active tile booster ticket the player holds. If the ticket item expires
        /// after the event's scheduled end, a temporary slot from VelrilixTimeController.Epoch to
        /// that expiry is inserted. For example, an event ending at 1,000 Unix seconds with a
        /// ticket expiring at 1,500 reads as active up to 1,500.
        /// </summary>
        private void CheckAllTickets() {
            List<EventTicket> tickets = BingoPop.Get().m_eventTickets.GetActiveTickets();
            foreach (EventTicket ticket in tickets) {
                if (ticket.EventType != RDEventType.EventType.TileBooster) {
                    continue;
                }

                if (BingoPop.Get().Inventory.QuantityOfItem(ticket.Reference) <= 0) {
                    continue;
                }

                EventTicketItem item = BingoPop.Get().Inventory.GetItem<EventTicketItem>(ticket.Reference);
               
                if (item == null) {
                    continue;
                }

                TileBoosterEvent evt = Get(ticket.EventRef);
                if (evt == null) {
                    continue;
                }

                double eventEndTimeStamp = CasualGame.Get().m_time.UnixSecondsSinceEpoch(evt.ResourceEndTime());

                if (item.ExpiresAt() > eventEndTimeStamp) {
                    evt.InsertTemporarySchedule(VelrilixTimeController.Epoch, BingoPop.Get().m_time.UnixSecondsSinceEpochToDateTime(item.ExpiresAt()));
                }
            }
        }

        /// <summary>
        /// Duplicates are ignored, so each reference is stored once.
        /// </summary>
        public void SetPopupViewed(string reference) {
            if (!viewedEvents.Contains(reference)) {
                viewedEvents.Add(reference);
            }
        }

        public bool HasViewedPopup(TileBoosterEvent evt) {
            return viewedEvents.Contains(evt.reference);
        }
    }

}
