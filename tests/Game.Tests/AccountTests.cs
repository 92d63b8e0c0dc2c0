using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player's account settings in the started game: Facebook connect, share and like (job 33), the
// age gate (job 39) and the language choice (job 38). Their windows are prefabs; the tests run the
// buttons and window controllers on objects of their own, with the fields the prefabs would set.
[Collection("Start")]
public class AccountTests
{
    // Runs frames until the re-login the Facebook connect starts (after a 0.01 s timer) has answered.
    private static void RunLogin(BingoPop game)
    {
        Assert.True(EngineLoop.RunUntil(() => game.authenticator.authenticationStatus == Authenticator.AuthenticationStatus.AttemptingAuthentication, 30));
        Assert.True(EngineLoop.RunUntil(() => game.authenticator.authenticationStatus != Authenticator.AuthenticationStatus.AttemptingAuthentication, 600));
    }

    // Job 33: the Facebook stand-in answers the login cancelled; the connect logs in again as the same
    // guest, with no Facebook id linked.
    [Fact]
    public void CancelledFacebookLoginKeepsTheGuestAccount()
    {
        TestGame.WithGame(game =>
        {
            string userId = game.GetUserID();
            bool? result = null;

            game.authenticator.ConnectFacebook(success => result = success);
            Assert.True(EngineLoop.RunUntil(() => result != null, 600));

            Assert.True(result);
            Assert.False(game.authenticator.IsFacebookConnected());
            Assert.True(string.IsNullOrEmpty(Authenticator.facebookId));
            Assert.Equal(Authenticator.AuthenticationStatus.GuestAuthenticated, game.authenticator.authenticationStatus);
            Assert.Equal(userId, game.GetUserID());
        });
    }

    // The lobby's connect popup pays its 20 cherries only for an account that is connected after the login.
    [Fact]
    public void ConnectPopupPaysNoCherriesForACancelledLogin()
    {
        TestGame.WithGame(game =>
        {
            int tokens = game.Inventory.Tokens;
            FacebookConnectPopup popup = new GameObject("FacebookConnectPopup").AddComponent<FacebookConnectPopup>();

            popup.FacebookConnectClicked();
            RunLogin(game);
            EngineLoop.RunFrames(5);

            Assert.Equal(tokens, game.Inventory.Tokens);
            Assert.True(popup.gameObject.activeSelf);
        });
    }

    // Share: not connected, the button logs in first and shares nothing when the login is cancelled; a
    // share the stand-in answers with an error is read and posts nothing.
    [Fact]
    public void ShareWithCancelledLoginOrShareErrorChangesNothing()
    {
        TestGame.WithGame(game =>
        {
            int tokens = game.Inventory.Tokens;
            BDShare share = new GameObject("ShareButton").AddComponent<BDShare>();
            share.SetShareInfo("Bingo", "I got a bingo", "https://share.example/bingo.png");

            share.OnClick();
            RunLogin(game);
            share.Share();

            Assert.False(game.authenticator.IsFacebookConnected());
            Assert.Equal(tokens, game.Inventory.Tokens);
        });
    }

    // Like: the like dialog's login button closes the dialog whatever the login answers; with no
    // Facebook id the page is not opened and nothing is linked.
    [Fact]
    public void LikeLoginButtonClosesTheDialogAfterACancelledLogin()
    {
        TestGame.WithGame(game =>
        {
            GameObject dialogObject = new GameObject("ShareWindowView");
            dialogObject.SetActive(false);
            DialogController dialog = dialogObject.AddComponent<DialogController>();
            dialog.SetChildView(View(dialogObject));
            dialogObject.SetActive(true);
            FacebookLogin login = new GameObject("LikeConfirmButton").AddComponent<FacebookLogin>();
            login.dialogController = dialog;
            bool completed = false;
            login.completion = () => completed = true;

            login.OnClick();
            Assert.True(EngineLoop.RunUntil(() => completed, 600));
            EngineLoop.RunFrames(30);

            Assert.True(dialogObject == null);
            Assert.True(string.IsNullOrEmpty(Authenticator.facebookId));
            Assert.Equal(Authenticator.AuthenticationStatus.GuestAuthenticated, game.authenticator.authenticationStatus);
        });
    }

    // A window's view as its prefab holds it (the dialog panel it shows and hides).
    private static DialogView View(GameObject windowObject)
    {
        DialogView view = windowObject.AddComponent<DialogView>();
        view.dialog = new GameObject("Dialog");
        return view;
    }

    // The age window as the lobby's age check opens it (UserAgeWindowController prefab fields).
    private static UserAgeWindowController AgeWindow(BingoPop game)
    {
        GameObject windowObject = new GameObject("UserAgeWindowView");
        windowObject.SetActive(false);
        UserAgeWindowController window = windowObject.AddComponent<UserAgeWindowController>();
        window.m_inputPanel = new GameObject("Input");
        window.m_blockedPanel = new GameObject("Blocked");
        window.m_warningText = new GameObject("Warning");
        window.m_dropdown = new GameObject("Dropdown").AddComponent<Dropdown>();
        window.SetChildView(View(windowObject));
        windowObject.SetActive(true);
        window.Setup(game, game.gameSettings.GetInt(UserAgeWindowController.UserAgeRequiredSettingKey, 18));
        return window;
    }

    // Job 39: an age at or over the required one is stored where the lobby's check reads it.
    [Fact]
    public void AgeAtTheRequiredAgeIsStored()
    {
        TestGame.WithGame(game =>
        {
            UserAgeWindowController window = AgeWindow(game);

            window.OnDropdownUpdated(18);
            window.OnPressedReadyButton();
            EngineLoop.RunFrames(30);

            Assert.Equal(18, PlayerPrefs.GetInt(UserAgeWindowController.UserAgePrefKey, -1));
            Assert.True(window == null);
        });
    }

    // The lobby's age check (LobbySceneController.CheckForUserAge, the last step of OnSceneLoaded)
    // opens the age window for a new player (its prefab is not written, so opening it stops there),
    // and no more once an age at the required one is stored.
    [Fact]
    public void LobbyAsksANewPlayersAgeUntilItIsStored()
    {
        TestGame.WithGame(game =>
        {
            GameObject lobbyObject = new GameObject("LobbyView");
            lobbyObject.SetActive(false);
            LobbySceneController lobby = lobbyObject.AddComponent<LobbySceneController>();
            System.Reflection.MethodInfo checkForUserAge = typeof(LobbySceneController).GetMethod("CheckForUserAge", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            Exception opened = Assert.Throws<System.Reflection.TargetInvocationException>(() => checkForUserAge.Invoke(lobby, null)).InnerException;
            Assert.IsType<ArgumentException>(opened);
            Assert.Contains("LobbySceneController.CheckForUserAge", opened.StackTrace);

            PlayerPrefs.SetInt(UserAgeWindowController.UserAgePrefKey, 18);
            checkForUserAge.Invoke(lobby, null);
        });
    }

    // Under-age answers store no age, show the warning and, at the fourth, block the input; the count
    // starts again once the timeout has passed since the last try.
    [Fact]
    public void UnderAgeAnswersBlockTheWindowUntilTheTimeout()
    {
        TestGame.WithGame(game =>
        {
            UserAgeWindowController window = AgeWindow(game);

            window.OnDropdownUpdated(12);
            for (int attempt = 0; attempt < 4; attempt++)
            {
                Assert.True(window.m_inputPanel.activeSelf);
                window.OnPressedReadyButton();
            }

            Assert.Equal(-1, PlayerPrefs.GetInt(UserAgeWindowController.UserAgePrefKey, -1));
            Assert.True(window.m_warningText.activeSelf);
            Assert.False(window.m_inputPanel.activeSelf);
            Assert.True(window.m_blockedPanel.activeSelf);
            Assert.False(AgeWindow(game).m_inputPanel.activeSelf);

            PlayerPrefs.SetString(UserAgeWindowController.UserAgeLastAttemptPrefKey, game.m_time.UtcNow().AddMinutes(-241).Ticks.ToString());
            Assert.True(AgeWindow(game).m_inputPanel.activeSelf);
        });
    }

    private static void ClickLanguageButton(string languageCode)
    {
        BDLanguageSelect select = new GameObject("Language").AddComponent<BDLanguageSelect>();
        select.button = select.gameObject.AddComponent<BPUIButton>();
        select.languageCode = languageCode;
        select.OnClick();
    }

    // Job 38: the options list the selectable languages of the shipped data; the language button
    // switches the culture, and the texts read from its string table.
    [Fact]
    public void LanguageSelectSwitchesTheTextsCulture()
    {
        TestGame.WithGame(game =>
        {
            Assert.True(game.features.GetValue("use_localization"));
            Assert.Equal(new[] { "en", "de" }, game.cultureFunnels.SelectableCultures().ConvertAll(culture => culture.culture));
            Assert.Equal("Later", LM.Text("BP#Later"));

            ClickLanguageButton("de");

            Assert.Equal("de", Velrilix.Framework.Casual.Localizations.Get().GetCultureCode());
            Assert.Equal("Später", LM.Text("BP#Later"));
        });
    }

    // A code the game does not know leaves the culture (and what the next start loads) as it was.
    [Fact]
    public void UnknownLanguageCodeChangesNothing()
    {
        TestGame.WithGame(game =>
        {
            ClickLanguageButton("xx");

            Assert.Equal("en", Velrilix.Framework.Casual.Localizations.Get().GetCultureCode());
        });
    }

    // A listed language without a string table of its own leaves the culture (and what the next
    // start loads) as it was.
    [Fact]
    public void LanguageWithoutStringTableChangesNothing()
    {
        TestGame.WithGame(game =>
        {
            ClickLanguageButton("fr");

            Assert.Equal("en", Velrilix.Framework.Casual.Localizations.Get().GetCultureCode());
        });
    }
}
