/*
 * Abstract record of one powerup: its name, type, level, description, image path and the reward
 * list it grants. The constructor asks the subclass for the image path, keeps the given reward
 * list, then fills the other fields through the overridable Setup, which resets the level to zero.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Velrilix.Framework.Casual.Bingo.Models;

namespace Velrilix.Framework.Casual.Bingo.Logic
{
    public abstract class PowerupData
    {
        //! Name of this powerup
        public string m_powerupItemName = string.Empty;

        //! Bingo Powerup Type
        public int m_powerupType = -1;

        public int m_powerupLevel = 0;

        //! Powerup description
        public string m_description = string.Empty;

        //! Image Path
        public string m_imagePath = string.Empty;

        protected List<Reward> m_rewards = new List<Reward>();

        public abstract string GetPowerupImagePath();


        public PowerupData(string powerupName, int powerupType, string sDescription, List<Reward> stageRewards)
        {
            // This abstract call runs the subclass override before the subclass constructor body,
            // so the override cannot rely on fields that body sets.
            string sImagePath = GetPowerupImagePath();

            m_rewards = stageRewards;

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

        public List<Reward> GetRewardData()
        {
            return m_rewards;
        }

    }
}
