/// <summary>
/// Goal durations; Invalid is last, so default(GoalLength) is Daily, not Invalid.
/// </summary>
public enum GoalLength
{
	Daily,
	Weekly,
	AllTime,
	Invalid
}
