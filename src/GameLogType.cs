/// <summary>
/// The event type of a legacy analytics log (the first argument of SendLegacyLog and
/// BPAnalyticsLogger.Create): where in the game the event happened.
/// </summary>
public static class GameLogType
{
	public const string Lobby = "lobby";
	public const string Game = "game";
	public const string Match = "match";
	public const string Pets = "pets";
	public const string PowerupCards = "powerup_cards";
}
