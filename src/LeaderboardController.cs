using UnityEngine;

/*
 * The window controller deals with the scene level actions the window will need to perform.
 * */
public class LeaderboardController : WindowController {
    // The prefab to instantiate for this window.
    public static string LeaderboardWindowPrefab = "Prefabs/Leaderboards/LeaderboardWindowView";

    [Header("Window Controller Settings")]
    public WindowStateController windowStateController;
    public ThemeNotifier themeNotifier;

    public bool onlineOnly = true;

    /// <summary>
    /// Registers the window with the offline warning helper after base setup, but only when
    /// onlineOnly is set.
    /// </summary>
    public override void Setup() {
        base.Setup();

        if (this.onlineOnly) {
            OfflineWarningHelper.RegisterOnlineOnlyWindow(this);
        }
    }

    // Manually set the theme notifier for this window
    public void SetThemeNotifier(ThemeNotifier aThemeNotifier) {
        this.themeNotifier = aThemeNotifier;
        this.windowStateController.windowStates[0].SetThemeNotifier(aThemeNotifier);
    }

    /// <summary>
    /// Resets to the first window state without a transition before showing, so each open starts
    /// from that state.
    /// </summary>
    public override void Show(float delay = 0) {
        this.windowStateController.GoToState(this.windowStateController.windowStates[0], false, null);
        base.Show(delay);
    }
}
