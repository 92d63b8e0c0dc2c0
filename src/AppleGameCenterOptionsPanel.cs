/*
 * Handles the Game Center buttons on the options panel. Connect starts Game Center initialization
 * through the user controller, and its callback marks the options window as connected once the
 * local user is authenticated. The other two buttons open the social leaderboard UI and the
 * achievements UI. Each handler first passes the platform check.
 */
using UnityEngine;

public class AppleGameCenterOptionsPanel : MonoBehaviour
{
    public OptionsWindowView optionsWindow;

    /// <summary>
    /// Set true when a connect request starts, and cleared on enable and when the initialization
    /// callback runs.
    /// </summary>
    private bool loading;

    void OnEnable()
    {
        loading = false;
    }

    private bool IsPlatformReadyAndValid()
    {
        // As written, this returns false, so each handler stops at its guard.
        return false;
    }

    public void OnConnectClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }

        loading = true;

        BingoPop.Get().userController.InitializeGameCenter(() =>
        {
            loading = false;
            // The callback carries no result, so success is read from Social.localUser. The null
            // check covers a panel with no window assigned.
            if (optionsWindow != null && UnityEngine.Social.localUser.authenticated)
            {
                optionsWindow.SetAppleGameCenterConnection(true);
            }
        });
    }

    public void OnLeaderboardsClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }

        UnityEngine.Social.ShowLeaderboardUI();
    }

    public void OnAchievementsClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }

        UnityEngine.Social.ShowAchievementsUI();
    }
}
