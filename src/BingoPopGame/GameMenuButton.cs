/*
 * Opens the in-game menu window on click, and greys out and disables the button while it is open,
 * restoring it once the window starts hiding. Setup must run first to supply the game view
 * controller handed to the menu. Reactivate unsubscribes itself, so each opened window holds one
 * listener.
 */
using UnityEngine.UI;

namespace BingoPopGame {
    public class GameMenuButton : ButtonDelegate {
        public GameViewController m_gameViewController;

        InGameMenuView menuView;

        public void Setup(GameViewController gameViewController) {
            m_gameViewController = gameViewController;

            GetComponent<BPUIButton>().SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
        }

        public override void OnClick() {
            menuView = (InGameMenuView)WindowController.InstantiateWindowController(InGameMenuView.WindowPrefab);
            menuView.Setup(m_gameViewController);
            menuView.OnHideStarted_Event.AddListener(Reactivate);
            menuView.Show();

            GetComponent<BPUIButton>().interactable = false;
            GetComponent<BPUIButton>().SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);

            base.OnClick();
        }

        void Reactivate() {
            GetComponent<BPUIButton>().interactable = true;
            GetComponent<BPUIButton>().SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
            menuView.OnHideStarted_Event.RemoveListener(Reactivate);
        }
    }
}
