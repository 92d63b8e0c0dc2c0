using UnityEngine;
using Bingo.ReferenceData;
using Bingo.Game;
using Velrilix.Core;
using Bingo.Lobby;
using Velrilix.Library.IAP;

namespace Bingo.Store
{
    /// <summary>
    /// Shows the next view in the stack once its scene has loaded.
    /// </summary>
    public class StoreSceneController : StackableViewController
    {
        /// <summary>
        /// Sets up the referenced data to be ready for display.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Gets the scene controller ready for the next scene load (transition).
        /// </summary>
        public override void OnSceneLoaded()
        {
            base.OnSceneLoaded();

            m_uiController.ShowNext();
        }
    }
}
