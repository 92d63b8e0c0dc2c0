namespace Bingo.Game
{
	/// <summary>
	/// Adjust event tokens sent when the player reaches these levels (GameSummaryViewController).
	/// </summary>
	public static class AdjustEventsConstants
	{
		public const string LEVEL_UP_3 = "level_up_3";
		public const string LEVEL_UP_5 = "level_up_5";
		public const string LEVEL_UP_10 = "level_up_10";
	}
}
