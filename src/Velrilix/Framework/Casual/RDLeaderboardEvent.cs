/*
 * Holds a leaderboard event record and wraps it, together with its EventSchedule, as an IEvent.
 * LeaderboardEvent takes its start time, end time and active state from the schedule, and only the
 * icon and hidden flag from the record. When such an event is passed as a custom schedule, its
 * resource times are what LeaderboardConfigs.Get applies to a config.
 */
using System;
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Velrilix.Framework.Casual
{
    [Group("Leaderboards")]
    public class RDLeaderboardEvent : BaseEntityDocument
    {
        /// <summary>
        /// LeaderboardEvent never reads these timestamps; its times come from the schedule.
        /// </summary>
        [Deprecated("Use schedule")]
        [Description("The UTC time used to control the start of the connected Leaderboard.")]
        public DateTime startTimestamp;
        [Deprecated("Use schedule")]
        [Description("The UTC time used to control the end of the connected Leaderboard.")]
        public DateTime endTimestamp;

        [EntityReference("Schedules", true)]
        public string eventSchedule;

        [Description("A reference to the hudIcon used to advertise this event.")]
        [EntityReference("HudIcons", true)]
        public string hudIconReference;

        [Description("Used for suppressing the hudIcon for special cases.")]
        public bool hidden;

        public RDLeaderboardEvent(string _refName)
        {
            reference = _refName;
        }
    }

    public class LeaderboardEvent : Velrilix.Framework.Casual.Events.IEvent
    {
        protected RDLeaderboardEvent m_leaderboardEventData;
        protected EventSchedule m_schedule;

        public LeaderboardEvent(RDLeaderboardEvent leaderboardEventData, EventSchedule schedule)
        {
            m_leaderboardEventData = leaderboardEventData;
            m_schedule = schedule;
        }

        /// <summary>
        /// Builds a record on the fly for an event that has no reference data. The record is marked
        /// hidden, so IsResourceActive is always false for it.
        /// </summary>
        public LeaderboardEvent(string eventName, EventSchedule schedule)
        {
            m_leaderboardEventData = new RDLeaderboardEvent(eventName);
            m_leaderboardEventData.hidden = true;
            m_schedule = schedule;
        }

        public DateTime m_startTimestamp { get { return m_schedule.StartTime(); } }
        public DateTime m_endTimestamp { get { return m_schedule.EndTime(); } }
        public string m_hudIconReference { get { return m_leaderboardEventData.hudIconReference; } }
        public bool m_hidden { get { return m_leaderboardEventData.hidden; } }

        /// <summary>
        /// A hidden event is inactive regardless of what the schedule says.
        /// </summary>
        public bool IsResourceActive(DateTime currentTime)
        {
            return !m_hidden && m_schedule.IsActive(currentTime);
        }

        public DateTime ResourceStartTime()
        {
            return m_startTimestamp;
        }

        public DateTime ResourceEndTime()
        {
            return m_endTimestamp;
        }

        public string GetIconReference()
        {
            return m_hudIconReference;
        }

        /// <summary>
        /// Every leaderboard event reports the same priority, 0.
        /// </summary>
        public int GetDisplayPriority()
        {
            return 0;
        }

        public static string resourceType = "LeaderboardEvent";
        public string GetResourceType()
        {
            return resourceType;
        }
    }
}
