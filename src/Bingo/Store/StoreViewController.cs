/*
 * Opens the store window on the Cherries tab. Initialize takes the game from its
 * StoreSceneController parent. Start deactivates any view it already holds and opens a new one
 * from the BingoPop singleton.
 */
namespace Bingo.Store {
    using UnityEngine;
    using UnityEngine.UI;
    using Velrilix.Framework.Casual;
    using Velrilix.Framework.Casual.View;

    public class StoreViewController : CasualViewController {
        public StoreView m_storeView;

        public override void Initialize(CasualSceneController parentController) {
            base.Initialize(parentController);

            StoreSceneController controller = parentController as StoreSceneController;

            m_storeView = StoreView.ShowStore(controller.Game, "Cherries", null);
        }

        void Start() {
            if(m_storeView != null) {
                m_storeView.gameObject.SetActive(false);
            }
            
            m_storeView = StoreView.ShowStore(BingoPop.Get(), "Cherries", null);
        }
    }
}
