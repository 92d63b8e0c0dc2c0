using System.Collections.Generic;
namespace Velrilix.Framework.Casual.Bingo
{
  public class PowerupLogicConfig 
  {
    /// <summary>
    /// Counted in calls, not seconds.
    /// </summary>
    public int m_powerupCallInterval = 7;
    public float m_powerupActivateDelay = 4f;
    public List<float> m_powerupDaubRate = new List<float>();
    public RNGPowerups m_useRNGPowerups = RNGPowerups.On;

    public enum RNGPowerups
    {// Check out the behaviors in StandardPowerup  public virtual void OnPowerupActivated(object data)
      Off, // ALL powerups trigger once at the start of the game
      On, // Powerups trigger with the calculated location of the call_powerup_rng
      Alt // Powerups all trigger once at the start of the game, but grant the rewards during their active duration
    }

    public PowerupLogicConfig()
    {
    }
  }
}
