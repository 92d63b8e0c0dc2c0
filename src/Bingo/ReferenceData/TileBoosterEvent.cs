/*
 * Wraps a tile booster document together with its resolved schedule. Document fields are exposed
 * read-only, and every timing question is passed to that schedule object. A temporary slot
 * inserted through this wrapper therefore goes into the same schedule that IsResourceActive,
 * ResourceStartTime and ResourceEndTime query. Display priority is always 0, and the resource type
 * comes from the static TileBoosterEvent string.
 */
using System;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;

namespace Bingo.ReferenceData
{
    public class TileBoosterEvent : IEvent
    {
        RDTileBoosterEvent m_event;

        private EventSchedule m_schedule;

        public TileBoosterEvent(RDTileBoosterEvent evt, EventSchedule schedule) {
            m_event = evt;
            m_schedule = schedule;
        }

        public string reference {
            get { return m_event.reference; }
        }

        public string itemRef
        {
            get { return m_event.itemRef; }
        }

        public int tiles 
        {
            get { return m_event.tiles; }
        }

        public string alertURL
        {
            get { return m_event.alertURL; }
        }

        /// <summary>
        /// Returns the schedule's own result for the insertion.
        /// </summary>
        public bool InsertTemporarySchedule(DateTime startTime, DateTime endTime) {
            return m_schedule.InsertTemporaryTimeSlot(startTime, endTime);
        }

        public bool IsResourceActive(DateTime currentTime) {
            return m_schedule.IsActive(currentTime);
        }

        public DateTime ResourceStartTime() {
            return m_schedule.StartTime();
        }

        public DateTime ResourceEndTime() {
            return m_schedule.EndTime();
        }

        public string GetIconReference() {
            return m_event.hudIconReference;
        }

        public int GetDisplayPriority() {
            return 0;
        }

        public static string resourceType = "TileBoosterEvent";

        public string GetResourceType() {
            return resourceType;
        }
    }
}
