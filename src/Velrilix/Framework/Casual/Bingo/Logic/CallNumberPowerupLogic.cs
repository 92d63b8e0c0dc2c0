using System;
using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    /// <summary>
    /// Releases the next powerup every m_callsBeforePowerup calls and levels up the pending powerup
    /// on every other call.
    /// </summary>
    public class CallNumberPowerupLogic : PowerupLogic
    {
        int m_callsBeforePowerup;
        int m_currentCallIndex;
        int m_currentPowerup;
        float m_delay;
        public CallNumberPowerupLogic(GameData gd, PowerupLogicConfig config)
            : base(gd, config)
        {
            m_callsBeforePowerup = config.m_powerupCallInterval;
            m_delay = config.m_powerupActivateDelay;
            m_currentCallIndex = 0;
            m_currentPowerup = 0;
        }

        public int CallsPerPowerup
        {
            get
            {
                return m_callsBeforePowerup;
            }
        }

        public int GetNumCallsUntilNextPowerup()
        {
            // With 5 calls per powerup and 7 calls made, 5 - 7%5 gives 3. Just after a release
            // this returns the full interval, never zero. An interval of 0 throws
            // DivideByZeroException.
            return m_callsBeforePowerup - (m_currentCallIndex % m_callsBeforePowerup);
        }

        public override PowerupData GetCurrentPowerup()
        {
            // m_currentPowerup counts powerups already released, so the current one sits one index
            // back; before the first release this gives -1 and returns null.
            return GetPowerup(m_currentPowerup - 1);
        }

        public override PowerupData GetNextPowerup()
        {
            return GetPowerup(m_currentPowerup);
        }

        private PowerupData GetPowerup(int nIndex)
        {
            // Out-of-range indices return null instead of throwing, so callers can ask past the
            // end of the list.
            if (m_gameData == null || m_gameData.m_gamePowerups == null || 
                m_gameData.m_gamePowerups.Count <= nIndex || nIndex < 0)
            {
                return null;
            }

            return m_gameData.m_gamePowerups[nIndex];
        }

        public override void SpawnPowerup(PowerupData powerupData)
        {
            base.SpawnPowerup(powerupData);
        }

        public override void OnBallCalled(BallData bd)
        {
            base.OnBallCalled(bd);

            // The call count goes up before the modulo check, so the first release comes on call
            // m_callsBeforePowerup, not call 0.
            m_currentCallIndex++;

            if (m_gameData.m_gamePowerups == null)
            {
                return;
            }

            if (m_currentCallIndex % m_callsBeforePowerup == 0)
            {
                //spawn the next powerup if we have one...it may be active already
                if(m_gameData.m_gamePowerups.Count > m_currentPowerup)
                {
                    PowerupData powerupData = m_gameData.m_gamePowerups[m_currentPowerup];                
                    SpawnPowerup(powerupData);
                }
                // The index advances even when no powerup is left, so it can run past the list;
                // GetPowerup then returns null.
                m_currentPowerup++;

                //now set the next powerup to be considered the next one that gamelogic will spawn
                //this is important, because we want the OnLevelUp notifcation to occur at the same time
                //all subscribers are notified.
                PowerupData nextPowerupData = GetNextPowerup();
                if (nextPowerupData != null && m_callbacks.m_OnPowerupLevelChanged != null)
                {
                    m_callbacks.m_OnPowerupLevelChanged(nextPowerupData);
                }
            }
            else
            {
                //get the powerup that will be activated next
                if (m_currentPowerup <= m_gameData.m_gamePowerups.Count)
                {
                    LevelUpNextPowerup();
                }
            }
        }

        /// <summary>
        /// How long should we wait for a call
        /// </summary>
        /// <param name="nCallNumber"></param>
        /// <returns></returns>
        public override float GetCallDelay(int nCallNumber)
        {
            // m_gamePowerups may be null when the game has no powerups, as in OnBallCalled.
            if (m_gameData.m_gamePowerups != null && m_currentPowerup <= m_gameData.m_gamePowerups.Count)
            {
                // True right after a release, so the call following a powerup uses the powerup
                // delay.
                if (m_callsBeforePowerup == GetNumCallsUntilNextPowerup())
                {
                    return m_delay;
                }
            }
            return base.GetCallDelay(nCallNumber);
        }

        /// <summary>
        /// Raises the level of the next powerup
        /// </summary>
        private void LevelUpNextPowerup()
        {
            PowerupData powerupData = GetNextPowerup();
            if (powerupData != null)
            {
                powerupData.m_powerupLevel ++;

				if (null != m_callbacks.m_OnPowerupLevelChanged)
				{
					m_callbacks.m_OnPowerupLevelChanged(powerupData);
				}
            }
        }
    }
}
