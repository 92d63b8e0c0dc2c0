/*
 * Pairs a stage event document with its EventSchedule to produce an IEvent. Identity and display
 * values are read from the document. All timing questions go to the schedule, and
 * ResourceStartTime and ResourceEndTime just forward to GetStartTime and GetEndTime. StageEvents
 * builds a new instance for each lookup, so the only state an instance holds is these two
 * references.
 */
using UnityEngine;
using System;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;

namespace Bingo.ReferenceData
{
  public class StageEvent : IEvent
  {
    protected RDStageEvent eventData;
    EventSchedule m_schedule;

    public StageEvent(RDStageEvent stageEvent, EventSchedule schedule)
    {
      eventData = stageEvent;
      m_schedule = schedule;
    }

    public string AlertURL
    {
      get { return eventData.alertURL; }
    }

    public string StageRef
    {
      get { return eventData.stageReference; }
    }

    public string reference
    {
      get { return eventData.reference; }
    }

    /// <summary>
    /// Adds a time slot to the schedule passed in at construction. StageEvents uses this to keep an
    /// event open until a ticket expires.
    /// </summary>
    public bool InsertTemporarySchedule(DateTime startTime, DateTime endTime)
    {
      return m_schedule.InsertTemporaryTimeSlot(startTime, endTime);
    }

    /// <summary>
    /// Checks against the given time, while IsActive below leaves the time choice to the schedule.
    /// </summary>
    public bool IsResourceActive(DateTime currentTime)
    {
      return m_schedule.IsActive(currentTime);
    }

    public DateTime ResourceStartTime()
    {
      return GetStartTime();
    }

    public DateTime ResourceEndTime()
    {
      return GetEndTime();
    }

    public string GetIconReference()
    {
      return eventData.hudIconReference;
    }

    public int GetDisplayPriority()
    {
      // Every stage event reports the same fixed priority of 1.
      return 1;
    }

    public string GetResourceType() {
      return StageEvents.resourceType;
    }

    public DateTime GetStartTime() {
      return m_schedule.StartTime();
    }

    public DateTime GetEndTime() {
      return m_schedule.EndTime();
    }

    public bool IsActive() {
      return m_schedule.IsActive();
    }
  }
}
