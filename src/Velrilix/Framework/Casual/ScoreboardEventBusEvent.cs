namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// One thing the player did, by its event id, and how much of it.
	/// </summary>
	public class ScoreboardEventBusEvent
	{
		public int EventType { get; private set; }
		public int EventValue { get; private set; }

		public ScoreboardEventBusEvent(int eventType, int eventValue)
		{
			EventType = eventType;
			EventValue = eventValue;
		}
	}
}
