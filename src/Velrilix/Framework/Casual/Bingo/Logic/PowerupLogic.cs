/*
 * Base powerup controller holding the game data, a powerup config and a set of callbacks; most
 * members are empty hooks returning null or zero for subclasses to override. SpawnPowerup passes
 * the given powerup to the activation callback only when one is set, so SetupCallbacks has to
 * supply the callbacks beforehand.
 */
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public class PowerupLogic
    {
        #region Variables

        protected GameData m_gameData;

        protected PowerupLogicConfig m_config;

        protected PowerupCallbackData m_callbacks;
        #endregion

        #region Logic

        public PowerupLogic(GameData gd, PowerupLogicConfig config)
        {
            m_gameData = gd;
            m_config = config;
        }

        public virtual void SetupCallbacks(PowerupCallbackData callbacks)
        {
            m_callbacks = callbacks;
        }

        public virtual void SpawnPowerup(PowerupData powerupData)
        {

            if (m_callbacks.m_OnPowerupActivated != null)
            {
                m_callbacks.m_OnPowerupActivated(powerupData);
            }
        }

        public virtual PowerupData GetCurrentPowerup()
        {
            return null;
        }

        public virtual PowerupData GetNextPowerup()
        {
            return null;
        }

        public virtual int GetPowerupInterval()
        {
            // With no config the interval is 0; otherwise it is the config value, 7 unless
            // changed.
            if (m_config == null)
                return 0;

            return m_config.m_powerupCallInterval;
        }

        public virtual float GetCallDelay(int nCallNumber)
        {
            // With a zero delay, TimedBingoLogic spaces ball calls by its plain call interval,
            // since it takes the larger of the two.
            return 0;
        }

        #endregion

        #region Callbacks

        public virtual void OnBallCalled(BallData bd)
        {

        }

        public virtual void OnGameStarted()
        {

        }

        #endregion

    }
}
