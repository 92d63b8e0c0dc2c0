/// <summary>
/// Names of the analytics events the game logs under a GameLogType.
/// </summary>
public static class GameLogEvent
{
	public const string CardSwap = "card_swap";
}
