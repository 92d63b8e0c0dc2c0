/// <summary>
/// Links a tier number to a star count and a reward name.
/// </summary>
public class SpecialObjectStarTier
{
    public int m_tier = 1;
    public int m_starsForReward = 50;
    public string m_reward = "stage25_puzzle_reward_tier1";
}
