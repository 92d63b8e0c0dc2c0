using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Library.Notifications;
using Xunit;

// Local notifications as the started game keeps them: BingoPop's notification manager schedules the
// reminders of the LocalNotifications documents when the game goes to the background.
[Collection("Start")]
public class NotificationTests
{
    private static List<NotificationManager.ScheduledNotification> Scheduled()
    {
        return UnityEngine.Object.FindObjectOfType<BingoPopNotifications>().GetScheduledNotifications();
    }

    [Fact]
    public void PauseSchedulesCherryPotReminderAndResumeCancelsIt()
    {
        TestGame.WithGame(game =>
        {
            double potFullIn = game.userController.dailyBonusData.GetTimeLeftUntilMaxBonus();

            EngineLoop.SendApplicationPause(true);

            NotificationManager.ScheduledNotification reminder = Assert.Single(Scheduled());
            Assert.Equal("cherry_pot_full", reminder.notification.reference);
            Assert.Equal(1, reminder.notification.notificationID);
            Assert.Equal("Bingo_Pop", reminder.group);
            Assert.Equal(game.m_localNotifications.Get("cherry_pot_full").message, reminder.data.m_message);
            long expected = DateTimeOffset.UtcNow.AddSeconds(potFullIn).ToUnixTimeMilliseconds();
            Assert.InRange(reminder.data.m_millisecondsSinceEpoch, expected - 5000, expected + 5000);

            EngineLoop.SendApplicationPause(false);

            Assert.Empty(Scheduled());
        });
    }

    [Fact]
    public void NotificationsToggleTurnsRemindersOffAndOn()
    {
        TestGame.WithGame(game =>
        {
            GameObject buttonObject = new GameObject("NotificationsToggle");
            buttonObject.AddComponent<BPUIButton>();
            BDNotificationsToggle toggle = buttonObject.AddComponent<BDNotificationsToggle>();

            toggle.OnClick();
            EngineLoop.SendApplicationPause(true);

            Assert.False(game.m_notificationsController.LocalNotificationEnabled);
            Assert.Empty(Scheduled());

            EngineLoop.SendApplicationPause(false);
            toggle.OnClick();
            EngineLoop.SendApplicationPause(true);

            Assert.True(game.m_notificationsController.LocalNotificationEnabled);
            Assert.Single(Scheduled());
        });
    }

    [Fact]
    public void LocalRemindersPreferenceOffSchedulesNothing()
    {
        TestGame.WithGame(game =>
        {
            PlayerPrefs.SetInt("bp_notifications_Local", 0);

            EngineLoop.SendApplicationPause(true);

            Assert.True(game.m_notificationsController.LocalNotificationEnabled);
            Assert.Empty(Scheduled());
        });
    }

    [Fact]
    public void QuitSchedulesReminders()
    {
        TestGame.WithGame(game =>
        {
            EngineLoop.Quit();

            Assert.Equal("cherry_pot_full", Assert.Single(Scheduled()).notification.reference);
        });
    }

    [Fact]
    public void SoundOptionsToggleMutesOnlyItsCategory()
    {
        TestGame.WithGame(game =>
        {
            SoundOptions options = new GameObject("SoundOptions").AddComponent<SoundOptions>();

            options.ToggleMute(SoundCategory.Music);

            Assert.True(game.audioManager.CategoryMuted(SoundCategory.Music));
            Assert.False(game.audioManager.CategoryMuted(SoundCategory.SFX));

            options.ToggleMute(SoundCategory.Music);

            Assert.False(game.audioManager.CategoryMuted(SoundCategory.Music));
        });
    }

    [Fact]
    public void RatingPromptCheckTakesRulesFromGameSettingsAndNeverPrompts()
    {
        TestGame.WithGame(game =>
        {
            bool prompted = false;
            UniRate.Instance.OnPromptedForRating += () => prompted = true;
            GameObject lobbyObject = new GameObject("LobbyView");
            lobbyObject.SetActive(false);
            LobbySceneController lobby = lobbyObject.AddComponent<LobbySceneController>();

            lobby.CheckPromptForStoreRating();

            Assert.Equal(3f, UniRate.Instance.daysUntilPrompt);
            Assert.Equal(10, UniRate.Instance.usesUntilPrompt);
            Assert.False(UniRate.Instance.useCustomizedPromptView);
            Assert.False(prompted);
        });
    }
}
