/*
 * Holds social button settings and resets its loading flag whenever the object is enabled; a click
 * runs no code.
 */
using UnityEngine;

public class BDAppleGameCenter : ButtonDelegate {
    public bool showAchievementUI = false;
    public bool login = false;
    public OptionsWindowView optionsWindowView;

    private bool loading = false;

    public bool showLeaderboardUI = true;

    private void OnEnable() {
        this.loading = false;
    }

    public override void OnClick() {
    }
}
