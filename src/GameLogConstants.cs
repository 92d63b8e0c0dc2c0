/// <summary>
/// Keys shared by the game logs.
/// </summary>
public static class GameLogConstants
{
	public const string RoundID = "round_id";
}
