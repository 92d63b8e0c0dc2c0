/*
 * Stores the reference data for one stage event: the stage it links to, an alert URL, the schedule
 * that sets its timing, and a HUD icon. The fixed start and end dates are kept but deprecated.
 */
using UnityEngine;
using System;
using Velrilix.Library.ReferenceData;
using Velrilix.Framework.Casual;
using Velrilix.Framework.Casual.Events;

namespace Bingo.ReferenceData
{
  [Group("Events")]
  public class RDStageEvent : BaseEntityDocument
  {

    [EntityReference("M29_Stages", true)]
    public string stageReference;
    public string alertURL;
    [Deprecated("Use EventSchedule instead")]
    public DateTime start;
    [Deprecated("Use EventSchedule instead")]
    public DateTime end;
    [EntityReference("Schedules", true)]
    public string eventSchedule;
    [EntityReference("M25_HudIcons", true)]
    public string hudIconReference = "default";

    public RDStageEvent(string refName)
      : base()
    {
      // Sets the inherited reference, which StageEvents uses for lookups and popup keys.
      reference = refName;
    }
  }
}
