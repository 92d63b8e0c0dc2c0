using System.Collections.Generic;

using UnityEngine;

namespace Velrilix.Framework.Casual.Bingo
{
  /// <summary>
  /// Use this class to handle how the power-ups will be seeded throughout the rounds. This is a client/server crossover controller. Therefore do not alter the dependencies...
  /// </summary>
  public class PowerupLogic
  {
    protected GameData m_gameData;
    protected PowerupLogicConfig m_config;

    //interface for the PowerupLogic class to communicate back to the Player
    protected PowerupCallbackData m_callbacks;

    public PowerupLogic(GameData gd, PowerupLogicConfig config)
    {
      m_gameData = gd;
      m_config = config;
    }

    /// <summary>
    /// The callbacks from the UI.  This is useful for modifying and updating the UI 
    /// with any powerups that are generated...
    /// </summary>
    public virtual void SetupCallbacks(PowerupCallbackData callbacks)
    {
      m_callbacks = callbacks;
    }

    /// <summary>
    /// SetupCallbacks must have been called first, since the callbacks object is read without a
    /// null check.
    /// </summary>
    public virtual void SpawnPowerup(PowerupData powerupData)
    {
      //activate the powerup and get the resource identifier for the powerup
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

    /// <summary>
    /// Determine the call delay / how the powerup seed should work.
    /// </summary>
    public virtual int GetPowerupInterval()
    {
      // If we don't have a configuration, then we can't work.
      if (m_config == null)
      {
        return 0;
      }

      return m_config.m_powerupCallInterval;
    }

    public virtual float GetCallDelay(int nCallNumber)
    {
      return 0f;
    }

    /// <summary>
    /// Tell the powerup logic that a ball was called.
    /// </summary>
    public virtual void OnBallCalled(List<BallData> balls)
    {

    }

    /// <summary>
    /// Use this to have free center daub powerup active at start of game
    /// </summary>
    public virtual void OnGameStarted()
    {

    }
  }
}// namespace Velrilix.Framework.Casual.Bingo
