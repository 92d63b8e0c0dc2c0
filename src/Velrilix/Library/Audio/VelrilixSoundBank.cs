using System;
using System.Collections.Generic;
using UnityEngine;


namespace Velrilix.Library.Audio
{
    /// <summary>
    /// Unity serializes the public fields. currentlyLoopingSounds is private and has no
    /// SerializeField attribute, so it is not serialized.
    /// </summary>
    [Serializable]
    public class VelrilixSoundBank
    {
        /// <summary>
        /// Gets or sets the name of the sound bank.
        /// </summary>
        /// <value>The name of the sound bank.</value>
        [SerializeField]
        public string soundBankName;

        /// <summary>
        /// Gets or sets the sound events.
        /// </summary>
        /// <value>The sound events.</value>
        [SerializeField]
        public SoundEventDictionary soundEvents = new SoundEventDictionary();

        /// <summary>
        /// Gets or sets the currently looping sounds.
        /// </summary>
        /// <value>The currently looping sounds.</value>
        private List<VelrilixSoundEvent> currentlyLoopingSounds;

        /// <summary>
        /// soundEvents starts as an empty dictionary through its field initializer.
        /// </summary>
        public VelrilixSoundBank(string aSoundBankName)
        {
            soundBankName = aSoundBankName;
        }

        /// <summary>
        /// Stops all looping sounds.
        /// </summary>
        private void StopAllLoopingSounds()
        {

        }

    }
}
