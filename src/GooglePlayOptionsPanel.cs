/*
 * Handles the options screen's buttons for connecting to and disconnecting from Google Play game
 * services and for opening their leaderboard and achievement screens. A loading flag, set while a
 * connect attempt is pending, makes every button do nothing until the attempt's callback clears
 * it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayOptionsPanel : MonoBehaviour
{
    public OptionsWindowView optionsWindow;
    private bool loading;
    
    void OnEnable()
    {
        // Reset whenever the panel is enabled, so a panel turned off mid-connect does not come
        // back locked.
        loading = false;
    }

    private bool IsPlatformReadyAndValid()
    {
        return !loading;
    }

    public void OnConnectClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }
        
        loading = true;
        BingoPop.Get().googlePlayController.InitializeGoogleGameServices(false, (success) => {
            loading = false;
            // Only a successful connect updates the options window; after a failure the window
            // keeps its current state.
            if (optionsWindow != null && success) {
                optionsWindow.SetGoogleConnection(true);
            }
        });
    }

    public void OnDisconnectClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }
        
        BingoPop.Get().googlePlayController.LogOutOfGoogleGameServices();
        if (optionsWindow != null) {
            optionsWindow.SetGoogleConnection(false);
        }
    }

    public void OnLeaderboardsClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }
        
        Social.ShowLeaderboardUI();
    }

    public void OnAchievementsClicked()
    {
        if (!IsPlatformReadyAndValid())
        {
            return;
        }
        
        Social.ShowAchievementsUI();
    }
}
