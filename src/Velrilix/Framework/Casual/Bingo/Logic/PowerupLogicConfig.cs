/*
 * Tuning values for powerups: call interval (default 7) and activation delay (default 4.0).
 */
namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class PowerupLogicConfig
    {
        public int m_powerupCallInterval = 7;

        public float m_powerupActivateDelay = 4.0f;
    }
}
