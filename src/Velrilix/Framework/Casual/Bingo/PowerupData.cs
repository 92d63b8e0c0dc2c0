/*
 * Abstract base holding a powerup's display data and reward group; subclasses can override Setup.
 */
namespace Velrilix.Framework.Casual.Bingo
{
  public abstract class PowerupData
  {
    public int m_powerupType = -1;
    public string m_powerupItemName = string.Empty;
    public string m_description = string.Empty;
    public string m_imagePath = string.Empty;
    
    public int m_powerupLevel = 0;

    protected RewardGroup m_rewards;

    public PowerupData(string powerupName, int powerupType, string sDescription, string sImagePath, RewardGroup stageRewards)
    {
      m_rewards = stageRewards;
      // Setup is virtual and called from this constructor, so an override runs after the derived
      // field initializers but before the derived constructor's body.
      Setup(powerupName, powerupType, sDescription, sImagePath);
    }

    protected virtual void Setup(string powerupName, int powerupType, string description, string sImagePath)
    {
      m_powerupItemName = powerupName;
      m_powerupType = powerupType;
      m_powerupLevel = 0;
      m_description = description;
      m_imagePath = sImagePath;
    }

    public RewardGroup GetRewardData()
    {
      return m_rewards;
    }
  }
}
