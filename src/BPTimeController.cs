/*
 * Formats durations for display, through localized format strings except in the hours-minutes
 * case, padding each field to two digits and putting the truncated total in the first field, so 1
 * day 2 hours 5 minutes gives "26h 05m".
 */
using System;
using Velrilix.Library.VelrilixTime;

public class BPTimeController : VelrilixTimeController {
    public BPTimeController()
        : base() {
    }

    public override string TimeSpanToDaysHoursString(TimeSpan span) {
        return string.Format(LM.Text("BP#{0:00}d {1:00}h"), (int)span.TotalDays, span.Hours, span.Minutes);
    }

    public override string TimeSpanToHoursMinutesSecondsString(TimeSpan span) {
        return string.Format(LM.Text("BP#{0:00}h {1:00}m {2:00}s"), (int)span.TotalHours, span.Minutes, span.Seconds);
    }

    public override string TimeSpanToMinutesSecondsString(TimeSpan span) {
        return string.Format(LM.Text("BP#{0:00}m {1:00}s"), (int)span.TotalMinutes, span.Seconds);
    }

    public override string TimeSpanToHoursMinutesString(TimeSpan span) {
        return string.Format("{0:00}h {1:00}m", (int)span.TotalHours, span.Minutes);
    }
}
