/*
 * Counts called balls and, every CallsPerPowerup calls, moves to the next entry in the game data's
 * powerup list and spawns it, while each call in between raises the level of the upcoming powerup.
 * The counters m_currentCallIndex and m_currentPowerup decide which powerup is current (the one
 * last spawned) and which is next (the one still gaining levels). GetCallDelay reads the same
 * counters to lengthen the pause right after a spawn. OnBallCalled has to see every called ball so
 * the counters stay in step with the calls.
 */
using System.Collections.Generic;
using System;
using Velrilix.Library;

namespace Velrilix.Framework.Casual.Bingo
{
    public class CallNumberPowerupLogic : PowerupLogic
    {

        // controls how many calls occur before a powerup is spawned
        private int m_callsBeforePowerup = 0;

        // how many calls have occurred since the start of the round
        private int m_currentCallIndex = 0;

        // the powerup index we've reached
        private int m_currentPowerup = 0;

        private float m_delay = 0;

        public CallNumberPowerupLogic(GameData gd, PowerupLogicConfig config) : base(gd, config)
        {
            // The interval is used as the divisor of every modulus below, so the code expects it
            // to be positive.
            m_callsBeforePowerup = config.m_powerupCallInterval;
            m_delay = config.m_powerupActivateDelay;
            m_currentCallIndex = 0; //bit redundant but helps with readability
            m_currentPowerup = 0;
        }

        public override PowerupData GetCurrentPowerup()
        {
            // m_currentPowerup counts powerups already reached, so the current one sits at index
            // m_currentPowerup - 1. Before the first spawn that index is -1 and the result is
            // null.
            return GetPowerup(m_currentPowerup - 1);
        }

        /// <summary>
        /// Returns the upcoming powerup you haven't seen yet
        /// </summary>
        public override PowerupData GetNextPowerup()
        {
            return GetPowerup(m_currentPowerup);
        }

        private PowerupData GetPowerup(int nIndex)
        {
            // Out-of-range indexes give null instead of throwing. This covers -1 before any spawn
            // and indexes past the end once every powerup has been reached.
            if(m_gameData == null || m_gameData.m_gamePowerups == null || m_gameData.m_gamePowerups.Count <= nIndex || nIndex < 0)
            {
                return null;
            }
            return m_gameData.m_gamePowerups[nIndex];
        }

        public int GetNumCallsUntilNextPowerup()
        {
            // Example: with an interval of 5 and 7 calls so far, 7 % 5 = 2, so 3 calls remain.
            // Right after a spawn, or before any call, the remainder is 0 and the full interval of
            // 5 is returned.
            return m_callsBeforePowerup - (m_currentCallIndex % m_callsBeforePowerup);
        }

        public int CallsPerPowerup
        {
            get { return m_callsBeforePowerup; }
        }

        ///<summary>
        /// Distribute a powerup reward on the player's card
        ///</summary>
        public override void SpawnPowerup(PowerupData powerupData)
        {
            base.SpawnPowerup(powerupData);
        }
        
        public override void OnBallCalled(List<BallData> balls)
        {
            base.OnBallCalled(balls);

            if(m_gameData.m_gamePowerups == null || balls == null)
            {
                //This is the path for most billboard powerups 
                return;
            }
            
            // Each ball in the batch counts as one call, so one batch can both level up and spawn.
            for (int i = 0; i < (balls.Count); i++) 
            {
                m_currentCallIndex++;

                // Example with an interval of 3: calls 1 and 2 level up powerup 0, and call 3
                // spawns powerup 0 and announces powerup 1 as the new next one.
                if (m_currentCallIndex % m_callsBeforePowerup == 0)
                {
                    m_currentPowerup++;
                    // Once the counter passes the end of the list, nothing spawns, but
                    // m_currentPowerup still advances.
                    if(m_gameData.m_gamePowerups.Count > (m_currentPowerup - 1))
                    {
                        PowerupData data = GetCurrentPowerup();
                        SpawnPowerup(data);
                    }
                    PowerupData nextData = GetNextPowerup();
                    if(nextData != null && m_callbacks.m_OnPowerupLevelChanged != null)
                    {
                        m_callbacks.m_OnPowerupLevelChanged(nextData);
                    }
                }
                else if(m_currentPowerup <= m_gameData.m_gamePowerups.Count)
                {
                    // Between spawns the upcoming powerup gains one level per call. Past the end
                    // of the list GetNextPowerup returns null and nothing changes.
                    LevelUpNextPowerup();
                }
            }
        }

        public override float GetCallDelay(int nCallNumber)
        {
            // The configured delay applies only when the remaining count equals the full interval.
            // That happens right after a spawn, and also at call index 0 before any ball.
            if(m_gameData.m_gamePowerups != null && m_currentPowerup <= m_gameData.m_gamePowerups.Count && m_callsBeforePowerup == GetNumCallsUntilNextPowerup())
            {
                return m_delay;
            }
            return base.GetCallDelay(nCallNumber);
        }

        private void LevelUpNextPowerup()
        {
            PowerupData data = GetNextPowerup();
            if(data != null)
            {
                // This changes the PowerupData held in the game data list itself, so the level is
                // kept when that same entry is spawned later.
                data.m_powerupLevel++;
                if(m_callbacks.m_OnPowerupLevelChanged != null)
                {
                    m_callbacks.m_OnPowerupLevelChanged(data);
                }
            }
        }
    }
}
