/// <summary>
/// Leaderboard data tied to a single stage key; a null or empty key only logs a warning.
/// </summary>
public class StageLeaderboardData : LeaderboardData
{
    public string stageKey;

    public StageLeaderboardData(string key)
    {
        this.stageKey = key;
        if (string.IsNullOrEmpty(key))
        {
            UnityEngine.Debug.LogWarning("Stage leaderboard data created with empty key!");
        }
    }
}
