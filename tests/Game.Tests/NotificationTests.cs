/*
 * Tests local notifications and two player options on a started game (TestGame.WithGame), driving
 * it through EngineLoop. Going to the background (SendApplicationPause(true)) or quitting makes
 * the game schedule reminders, and the tests read them from the scene's BingoPopNotifications
 * object. Coming back (pause false) clears them. The notifications toggle and the sound mute are
 * each set, then checked after a quit and restart. The rating check is run on its own, and a pet
 * adventure and a farm crop each add their reminder to the scheduled list.
 */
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
    /// <summary>
    /// Looks up the scene's BingoPopNotifications object on every call rather than keeping it, so
    /// the result still comes from the live object after a restart builds a new game.
    /// </summary>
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

            // A fresh player has only the cherry pot reminder, so exactly one entry must exist.
            NotificationManager.ScheduledNotification reminder = Assert.Single(Scheduled());
            Assert.Equal("cherry_pot_full", reminder.notification.reference);
            Assert.Equal(1, reminder.notification.notificationID);
            Assert.Equal("Bingo_Pop", reminder.group);
            Assert.Equal(game.m_localNotifications.Get("cherry_pot_full").message, reminder.data.m_message);
            // Example: with potFullIn = 3600 s, expected is now plus 3,600,000 ms, and any
            // scheduled time within 5000 ms either side passes.
            long expected = DateTimeOffset.UtcNow.AddSeconds(potFullIn).ToUnixTimeMilliseconds();
            Assert.InRange(reminder.data.m_millisecondsSinceEpoch, expected - 5000, expected + 5000);

            EngineLoop.SendApplicationPause(false);

            // Resuming must leave no reminder behind, or the player would be notified while
            // playing.
            Assert.Empty(Scheduled());
        });
    }

    private static void ClickNotificationsToggle()
    {
        // The toggle is built on a bare object with a BPUIButton beside it; each OnClick flips the
        // setting, so two clicks restore it.
        GameObject buttonObject = new GameObject("NotificationsToggle");
        buttonObject.AddComponent<BPUIButton>();
        buttonObject.AddComponent<BDNotificationsToggle>().OnClick();
    }

    // The player quits the game and starts it again.
    private static BingoPop Restart()
    {
        // Quitting first lets the game save the player's settings before EngineLoop.Reset clears
        // the engine state and LoadStartUp builds a new game from it.
        EngineLoop.Quit();
        EngineLoop.Reset();
        return TestGame.LoadStartUp();
    }

    // The options' toggle keeps the player's choice (bp_notifications_Local) for the next start.
    [Fact]
    public void NotificationsToggleIsKeptAcrossARestart()
    {
        TestGame.WithGame(game =>
        {
            ClickNotificationsToggle();
            // The returned game is not needed here, because Scheduled() finds the new
            // notifications object by itself.
            Restart();
            EngineLoop.SendApplicationPause(true);

            Assert.Empty(Scheduled());

            // Resumes before toggling back, so the next pause schedules again with the restored
            // setting.
            EngineLoop.SendApplicationPause(false);
            ClickNotificationsToggle();
            EngineLoop.SendApplicationPause(true);

            Assert.Single(Scheduled());
        });
    }

    [Fact]
    public void QuitSchedulesReminders()
    {
        TestGame.WithGame(game =>
        {
            // A quit without a pause schedules the same single reminder.
            EngineLoop.Quit();

            Assert.Equal("cherry_pot_full", Assert.Single(Scheduled()).notification.reference);
        });
    }

    [Fact]
    public void SoundOptionsMuteIsKeptAcrossARestartForItsCategoryOnly()
    {
        TestGame.WithGame(game =>
        {
            SoundOptions options = new GameObject("SoundOptions").AddComponent<SoundOptions>();

            options.ToggleMute(SoundCategory.Music);
            // Restart returns a new game, so `game` is replaced; the asserts must read the new
            // audio manager.
            game = Restart();

            Assert.True(game.audioManager.CategoryMuted(SoundCategory.Music));
            Assert.False(game.audioManager.CategoryMuted(SoundCategory.SFX));

            // A new SoundOptions after the restart flips Music back, which shows the mute is a
            // toggle and not a fixed set.
            new GameObject("SoundOptions").AddComponent<SoundOptions>().ToggleMute(SoundCategory.Music);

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
            // The object is inactive before AddComponent, so Unity does not run the lobby
            // controller's Awake; only CheckPromptForStoreRating acts.
            lobbyObject.SetActive(false);
            LobbySceneController lobby = lobbyObject.AddComponent<LobbySceneController>();

            lobby.CheckPromptForStoreRating();

            Assert.Equal(3f, UniRate.Instance.daysUntilPrompt);
            Assert.Equal(10, UniRate.Instance.usesUntilPrompt);
            Assert.False(UniRate.Instance.useCustomizedPromptView);
            Assert.False(prompted);
        });
    }

    // A pet out on an adventure: the reminder of its return is scheduled with the others.
    [Fact]
    public void PetOnAnAdventureSchedulesItsReturnReminder()
    {
        TestGame.WithGame(game =>
        {
            // The pet must be in the inventory before it can start an adventure in slot 0 at the
            // game's current time.
            game.Inventory.Transaction("pup_1", 1, "test", "event_test");
            new PetAdventureController(game.petDataController).StartAdventure("pup_1", 0, game.m_time.UtcNow());

            EngineLoop.SendApplicationPause(true);

            // Find is used rather than Single because the cherry pot reminder is scheduled
            // alongside.
            NotificationManager.ScheduledNotification reminder = Scheduled().Find(n => n.notification.reference == "all_pets_returned");
            Assert.Equal(game.m_localNotifications.Get("all_pets_returned").message, reminder.data.m_message);
        });
    }

    // A crop growing on the farm: the reminder of its harvest is scheduled with the others.
    [Fact]
    public void GrowingCropSchedulesItsHarvestReminder()
    {
        TestGame.WithGame(game =>
        {
            game.farmCollectionEvents.DownloadActiveEventBundles();
            // The farm event's asset bundle must be downloaded before its reference data and crops
            // can be read, so the test waits up to the 300 limit.
            Assert.True(EngineLoop.RunUntil(() => game.m_assetController.IsBundleDownloaded("farm_spring"), 300));
            Bingo.ReferenceData.FarmCollectionEvent farm = game.farmCollectionEvents.Get("farm_spring");
            // Grants the farm_bucks the carrot costs, so BuyCropInPlot on plot 0 succeeds.
            game.Inventory.Transaction("farm_bucks", 10, "test", "event_test");
            Assert.True(farm.BuyCropInPlot(farm.GetFarmCropByReference("carrot"), 0));

            EngineLoop.SendApplicationPause(true);

            NotificationManager.ScheduledNotification reminder = Scheduled().Find(n => n.notification.reference == "farm_crops_ready");
            Assert.Equal(game.m_localNotifications.Get("farm_crops_ready").message, reminder.data.m_message);
        });
    }
}
