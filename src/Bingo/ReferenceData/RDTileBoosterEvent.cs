/*
 * A reference-data document for a tile booster event: the item placed on boosted tiles, how many
 * tiles, the alert URL, the HUD icon and the schedule reference. TileBoosterEvents resolves
 * eventSchedule into the schedule used for timing, and start and end remain only as deprecated
 * fields.
 */
using Velrilix.Library.ReferenceData;
using System;


namespace Bingo.ReferenceData
{
    [Group("Events")]
    public class RDTileBoosterEvent : BaseEntityDocument
    {
        [Description("The item to be placed onto tiles (cherries, coins, etc.)")]
        public string itemRef;

        [Description("The number of tiles to be boosted")]
        public int tiles;

        [Description("The URL of the alert associated with this event")]
        public string alertURL;

        [Description("The HUD icon to display for this event")]
        [EntityReference("M25_HudIcons", true)]
        public string hudIconReference;

        [Deprecated("Use EventSchedule instead")]
        public DateTime start;

        [Deprecated("Use EventSchedule instead")]
        public DateTime end;

        [EntityReference("Schedules", true)]
        public string eventSchedule;

        public RDTileBoosterEvent(string _refName)
        {
            reference = _refName;
        }
    }
}
