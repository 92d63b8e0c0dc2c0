/*
 * Base powerup meter whose hooks do nothing. GameView calls them whenever a meter is assigned, so
 * subclasses override them to draw it.
 */
using UnityEngine.UI;
using Velrilix.Framework.Casual.View;
using Velrilix.Library.Audio;

namespace Velrilix.Framework.Casual.Bingo
{
    public class PowerUpMeterView : CasualViewItem
    {
        public virtual void Setup(int powerupLevel, int totalPowerups, VelrilixSoundController audio)
        {
        }

        public virtual void OnPowerupLevelChanged(PowerupData powerup)
        {
        }

        public virtual void OnPowerupActivated(PowerupData powerup)
        {
        }
    }
}
