
/*
 * Declares how goal sets are timed: a timer interface that takes time as a double, plus enums for
 * schedule kind, cycle start weekday and goal length.
 */
namespace Velrilix.Framework.Casual.Goals
{
	public interface IGoalSetTimer
    {
        bool IsFixed { get; }
        bool IsActive( double currentTime );
        double GetLatestStartTime( double currentTime );
        double GetEndTime( double currentTime );
    }

    public enum GoalSetScheduleType
    {
        Cycling,
        AllTime,
        Event
    }

    public enum GoalSetCycleStartDay
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        /// <summary>
        /// Any comes after Saturday, so the first seven members keep the order of System.DayOfWeek,
        /// with Sunday at 0.
        /// </summary>
        Any
    }

    public enum GoalLength
    {
        Daily,
        Weekly,
        AllTime,
        Event,
        Invalid
    }
}
