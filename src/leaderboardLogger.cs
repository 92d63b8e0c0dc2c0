/// <summary>
/// Offers a LogOpen hook for a stage whose body is empty, so calls do nothing.
/// </summary>
public class LeaderboardLogger
{

    public void LogOpen(Stage stage)
    {
    }
}
