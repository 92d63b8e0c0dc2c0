/// <summary>
/// Sends a button click to a single social action. The flags are checked in a fixed order:
/// leaderboard UI, then achievements UI, then logout, then login, so only the first flag that is
/// set acts. Logout, and a login that succeeds, update the options window's connection display when
/// a window is assigned. The loading flag makes clicks do nothing while a login is pending. The
/// login callback clears that flag, and OnEnable also resets it.
/// </summary>
public class BDGooglePlay : ButtonDelegate {
    public bool showAchievementUI = false;
    public bool logout = false;
    public bool login = false;
    public OptionsWindowView optionsWindowView;

    private bool loading = false;

    public bool showLeaderboardUI = true;

    private void OnEnable() {
        this.loading = false;
    }

    public override void OnClick() {
        if (this.loading) {
            return;
        }

        if (this.showLeaderboardUI) {
            UnityEngine.Social.ShowLeaderboardUI();
        } else if (this.showAchievementUI) {
            UnityEngine.Social.ShowAchievementsUI();
        } else if (this.logout) {
            BingoPop.Get().googlePlayController.LogOutOfGoogleGameServices();

            if (this.optionsWindowView != null) {
                this.optionsWindowView.SetGoogleConnection(false);
            }
        }
        else if (this.login) {
            loading = true;
            BingoPop.Get().googlePlayController.InitializeGoogleGameServices(false, (success) => {
                this.loading = false;
                
                if (this.optionsWindowView != null && success) {
                    this.optionsWindowView.SetGoogleConnection(true);
                }
            });
        }
    }
}
