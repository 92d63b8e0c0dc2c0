/*
 * OnClick closes the panel that holds this button, and TryToCrash only logs a warning. The crash
 * coroutine never ends once it is started. Every frame it opens one share window and then seven
 * more, which use the numbered tip sprites 1 to 7, and it increments count on each pass, so the
 * windows pile up frame after frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class BDCrashButtonGlobal : ButtonDelegate {
    public override void OnClick() {
        // This deactivates the parent object, not the button itself, so the whole panel that
        // contains the button is hidden.
        this.gameObject.transform.parent.gameObject.SetActive(false);
    }

    public void TryToCrash() {
        Debug.LogWarning("I do nothing!");
    }

    private IEnumerator crash(int count) {
        while (true) {
            string text = LM.Text("BP#Be first to hear about FREE CHERRY giveaways, exclusive promo codes, and more! Just \"Like\" the Bingo Pop page on Facebook to get updates.");
            var shareWindow = (ShareWindowView)WindowController.InstantiateWindowController(ShareWindowView.windowPrefab, -1, WindowView.WindowTheme.Unset);
            shareWindow.Setup(text, "Sprites/Dialogs/Modals/facebookLike", true, "BP#Like us on Facebook", null, "BP#Later", null, true, 0.5f);
            shareWindow.Show();

            for (int i = 1; i <= 7; i++) {
                var modal = (ShareWindowView) WindowController.InstantiateWindowController(ShareWindowView.windowPrefab, -1, WindowView.WindowTheme.Unset);
                modal.Setup(text, "Sprites/GameView/Tips/tip"+i, true, "BP#Like us on Facebook", null, "BP#Later", null, true, 0.5f);
                modal.Show();
            }
            count++;
            yield return null;
        }
    }
}
